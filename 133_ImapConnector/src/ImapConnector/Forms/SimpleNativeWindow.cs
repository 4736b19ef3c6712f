namespace ImapConnector.Forms
{
    /// <summary>The owner window handle the application hands in, as the select-emails form's owner.</summary>
    internal sealed class SimpleNativeWindow(IntPtr handle) : System.Windows.Forms.IWin32Window
    {
        public IntPtr Handle { get; } = handle;
    }
}
