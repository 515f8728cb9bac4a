using System;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;

namespace MideDex.FavoriteDocuments
{
    /// <summary>
    /// Raises ZombieFalse once, when the shell leaves its zombie state, that is, when it has
    /// finished starting and its services such as the DTE can be had.
    /// </summary>
    internal class ShellMonitor : IVsShellPropertyEvents
    {
        public delegate void EventHandler();

        public event EventHandler ZombieFalse;

        private IVsShell shell;
        private uint cookie;

        public ShellMonitor(IServiceProvider serviceProvider)
        {
            shell = serviceProvider.GetService(typeof(SVsShell)) as IVsShell;
            if (shell != null)
            {
                shell.AdviseShellPropertyChanges(this, out cookie);
            }
        }

        public int OnShellPropertyChange(int propid, object var)
        {
            if (propid == (int)__VSSPROPID.VSSPROPID_Zombie && !(bool)var)
            {
                shell.UnadviseShellPropertyChanges(cookie);
                ZombieFalse?.Invoke();
            }
            return VSConstants.S_OK;
        }
    }
}
