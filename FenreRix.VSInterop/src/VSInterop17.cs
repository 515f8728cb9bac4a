/*
 * Relays Visual Studio automation events through the IVSInterop interface. The constructor gets
 * the DTE2 object from the package's service provider, takes its document, text-editor and window
 * event sources, and attaches private handlers. Each handler raises the matching public event with
 * its arguments unchanged. Subscribers hear only events raised after they attach, and an event
 * with no subscribers is dropped.
 */
using EnvDTE;
using System;

namespace FenreRix.VSInterop
{
    public class VSInterop17 : IVSInterop
    {
        private EnvDTE80.DTE2 dte;
        /// <summary>
        /// The event-source objects are kept in fields so they stay referenced while handlers are
        /// attached; a COM event object held only in a local can be collected, and its events then
        /// stop arriving.
        /// </summary>
        private Events events;
        private DocumentEvents documentEvents;
        private TextEditorEvents textEditorEvents;
        private WindowEvents windowEvents;

        public event DocumentEventHandler DocumentOpened;
        public event DocumentEventHandler DocumentClosing;
        public event TextEditorLineChangedEventHandler TextEditorLineChanged;
        public event WindowActivatedEventHandler WindowActivated;
        public event WindowEventHandler WindowClosing;

        public VSInterop17(object package)
        {
            // The package must implement IServiceProvider; otherwise the cast yields null and this
            // line throws.
            this.dte = (package as IServiceProvider).GetService(typeof(Microsoft.VisualStudio.Shell.Interop.SDTE)) as EnvDTE80.DTE2;
            this.events = this.dte.Events;
            // Passing null asks for events from every document or window rather than a single one.
            this.documentEvents = this.events.get_DocumentEvents(null);
            this.textEditorEvents = events.get_TextEditorEvents(null);
            this.windowEvents = events.get_WindowEvents(null);
            this.documentEvents.DocumentOpened += new _dispDocumentEvents_DocumentOpenedEventHandler(this.OnDocumentOpened);
            this.documentEvents.DocumentClosing += new _dispDocumentEvents_DocumentClosingEventHandler(this.OnDocumentClosing);
            this.textEditorEvents.LineChanged += new _dispTextEditorEvents_LineChangedEventHandler(this.OnLineChanged);
            this.windowEvents.WindowActivated += new _dispWindowEvents_WindowActivatedEventHandler(this.OnWindowActivated);
            this.windowEvents.WindowClosing += new _dispWindowEvents_WindowClosingEventHandler(this.OnWindowClosing);
        }

        private void OnDocumentOpened(Document Document)
        {
            DocumentOpened?.Invoke(Document);
        }
        private void OnDocumentClosing(Document Document)
        {
            DocumentClosing?.Invoke(Document);
        }
        private void OnLineChanged(TextPoint StartPoint, TextPoint EndPoint, int Hint)
        {
            TextEditorLineChanged?.Invoke(StartPoint, EndPoint, Hint);
        }
        private void OnWindowActivated(Window wgot, Window wlost)
        {
            WindowActivated?.Invoke(wgot, wlost);
        }
        private void OnWindowClosing(Window w)
        {
            WindowClosing?.Invoke(w);
        }
    }
}
