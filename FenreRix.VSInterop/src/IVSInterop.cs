namespace FenreRix.VSInterop
{
    /// <summary>
    /// Handlers take object so that callers need no reference to the editor's event types; the
    /// values are EnvDTE.Document, EnvDTE.TextPoint and EnvDTE.Window.
    /// </summary>
    public delegate void DocumentEventHandler(object document);
    public delegate void TextEditorLineChangedEventHandler(object startPoint, object endPoint, int hint);
    public delegate void WindowActivatedEventHandler(object gotFocus, object lostFocus);
    public delegate void WindowEventHandler(object window);

    /// <summary>
    /// Editor events of the running Visual Studio, whatever its version.
    /// </summary>
    public interface IVSInterop
    {
        event DocumentEventHandler DocumentOpened;
        event DocumentEventHandler DocumentClosing;
        event TextEditorLineChangedEventHandler TextEditorLineChanged;
        event WindowActivatedEventHandler WindowActivated;
        event WindowEventHandler WindowClosing;
    }
}
