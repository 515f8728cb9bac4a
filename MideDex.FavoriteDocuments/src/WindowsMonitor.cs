/*
 * Remembers the most recently activated document window, so VSServices can report it while a tool
 * window has focus. WindowInfo is a plain record that VSServices fills for one window. Close
 * detaches both event handlers.
 */
using EnvDTE;
using System;
using FenreRix.VSInterop;

namespace MideDex.FavoriteDocuments {
	internal class WindowInfo {
		public string title;
		public string documentPath;
		public string viewKind;
		public string objectKind;
		public Position position;
	}
}
namespace MideDex.FavoriteDocuments {
	internal class WindowsMonitor {
		private IVSInterop vsInterop;
		private EnvDTE.Window lastActiveDocumentWindow;

		public WindowsMonitor(IVSInterop vsInterop) {
			this.vsInterop = vsInterop;
			vsInterop.WindowActivated += OnWindowActivated;
			vsInterop.WindowClosing += OnWindowClosing;
		}

		public void Close() {
			vsInterop.WindowActivated -= OnWindowActivated;
			vsInterop.WindowClosing -= OnWindowClosing;
		}

		public EnvDTE.Window GetLastActiveDocumentWindow() {
			return lastActiveDocumentWindow;
		}

		/// <summary>
		/// Only document windows are stored; activating a tool window keeps the previous one.
		/// </summary>
		private void OnWindowActivated(object got, object lost) {
			var w = got as EnvDTE.Window;
			if (w.Type == vsWindowType.vsWindowTypeDocument) {
				lastActiveDocumentWindow = w;
			}
		}

		/// <summary>
		/// A closed window is forgotten, so callers get null rather than a stale window.
		/// </summary>
		private void OnWindowClosing(object w) {
			if (w == lastActiveDocumentWindow) {
				lastActiveDocumentWindow = null;
			}
		}
	}
}
