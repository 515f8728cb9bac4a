namespace MideDex.FavoriteDocuments
{
    /// <summary>
    /// User settings, saved as XML through the public fields.
    /// </summary>
    public class Settings
    {
        // an "Open all" entry for each folder with no subfolders and more than one favorite
        public bool showOpenAll = true;
    }
}
