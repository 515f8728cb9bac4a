namespace FenreRix.VSInterop
{
    public static class Factory
    {
        /// <summary>
        /// Returns the events of the running Visual Studio; VSInterop17 serves every version this
        /// library is built for. The package must implement IServiceProvider.
        /// </summary>
        public static IVSInterop Create(object package)
        {
            return new VSInterop17(package);
        }
    }
}
