using System;
using System.IO;
using System.Reflection;

namespace MideDex.FavoriteDocuments
{
    /// <summary>
    /// While it lives, an assembly of Visual Studio's that fails to load at the version this
    /// extension was built against is loaded at the version of the running Visual Studio, e.g.
    /// "17.0" loads Microsoft.VisualStudio.X 17.0.0.0.
    /// </summary>
    internal class SatelliteAssembliesResolver
    {
        private Version vsVersion;

        public SatelliteAssembliesResolver(string vsVersion_)
        {
            vsVersion = new Version(new Version(vsVersion_).ToString(2) + ".0.0");
            AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;
        }

        public void Close()
        {
            AppDomain.CurrentDomain.AssemblyResolve -= OnAssemblyResolve;
        }

        private Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
        {
            AssemblyName name = new AssemblyName(args.Name);
            // Only Visual Studio's own assemblies, and only when another version was asked for,
            // so a failed load at the running version does not come back here.
            if (!IsVisualStudioAssembly(name.Name) || name.Version == null || name.Version == vsVersion)
            {
                return null;
            }
            name.Version = vsVersion;
            try
            {
                return Assembly.Load(name);
            }
            catch (IOException)
            {
                // Not at the running version either: the original load fails as it would have.
                return null;
            }
        }

        private static bool IsVisualStudioAssembly(string name)
        {
            return name.StartsWith("Microsoft.VisualStudio.") || name.StartsWith("Microsoft.TeamFoundation.");
        }
    }
}
