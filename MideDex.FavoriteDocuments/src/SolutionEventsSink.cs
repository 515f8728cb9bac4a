/*
 * Implements every IVsSolutionEvents callback, but only the opening and the closing of a solution
 * are passed on, as parameterless events. Each other callback just returns S_OK, and an event with
 * no subscriber is skipped.
 */
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;

namespace MideDex.FavoriteDocuments
{
    /// <summary>
    /// Receives the solution events the Controller advises it for and passes on the opening and
    /// the closing of a solution.
    /// </summary>
    internal class SolutionEventsSink : IVsSolutionEvents
    {
        public delegate void EventHandler();

        public event EventHandler AfterOpenSolution;
        public event EventHandler AfterCloseSolution;

        /// <summary>
        /// fNewSolution is ignored, so a newly created solution raises the same event as one that
        /// was opened.
        /// </summary>
        public int OnAfterOpenSolution(object pUnkReserved, int fNewSolution)
        {
            AfterOpenSolution?.Invoke();
            return VSConstants.S_OK;
        }

        public int OnAfterCloseSolution(object pUnkReserved)
        {
            AfterCloseSolution?.Invoke();
            return VSConstants.S_OK;
        }

        public int OnAfterOpenProject(IVsHierarchy pHierarchy, int fAdded)
        {
            return VSConstants.S_OK;
        }

        /// <summary>
        /// pfCancel is left as it is, so this sink never vetoes closing a project.
        /// </summary>
        public int OnQueryCloseProject(IVsHierarchy pHierarchy, int fRemoving, ref int pfCancel)
        {
            return VSConstants.S_OK;
        }

        public int OnBeforeCloseProject(IVsHierarchy pHierarchy, int fRemoved)
        {
            return VSConstants.S_OK;
        }

        public int OnAfterLoadProject(IVsHierarchy pStubHierarchy, IVsHierarchy pRealHierarchy)
        {
            return VSConstants.S_OK;
        }

        /// <summary>
        /// pfCancel is left untouched, so an unload is never vetoed here.
        /// </summary>
        public int OnQueryUnloadProject(IVsHierarchy pRealHierarchy, ref int pfCancel)
        {
            return VSConstants.S_OK;
        }

        public int OnBeforeUnloadProject(IVsHierarchy pRealHierarchy, IVsHierarchy pStubHierarchy)
        {
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Leaving pfCancel untouched never blocks the solution from closing.
        /// </summary>
        public int OnQueryCloseSolution(object pUnkReserved, ref int pfCancel)
        {
            return VSConstants.S_OK;
        }

        public int OnBeforeCloseSolution(object pUnkReserved)
        {
            return VSConstants.S_OK;
        }
    }
}
