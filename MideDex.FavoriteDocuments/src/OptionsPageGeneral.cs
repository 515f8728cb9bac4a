using System.ComponentModel;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell;

namespace MideDex.FavoriteDocuments
{
    /// <summary>
    /// Tools > Options > Favorite Documents > General: one property for each Settings field. The
    /// values are kept by the Controller, which saves them with Storage.
    /// </summary>
    [Guid(GuidList.guidPageGeneralString)]
    public class OptionsPageGeneral : DialogPage
    {
        [Category("Favorites")]
        [DisplayName("Show \"Open all\"")]
        [Description("Adds an \"Open all\" entry to each folder that has no subfolders and more than one favorite.")]
        public bool ShowOpenAll { get; set; }

        public override void LoadSettingsFromStorage()
        {
            Controller controller = FavoriteDocumentsPackage.GetController();
            if (controller != null)
            {
                ShowOpenAll = controller.GetSettings().showOpenAll;
            }
        }

        public override void SaveSettingsToStorage()
        {
            Controller controller = FavoriteDocumentsPackage.GetController();
            if (controller != null)
            {
                Settings settings = new Settings();
                settings.showOpenAll = ShowOpenAll;
                controller.SetSettings(settings);
            }
        }
    }
}
