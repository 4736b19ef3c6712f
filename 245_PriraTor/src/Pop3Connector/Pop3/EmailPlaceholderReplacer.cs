namespace Pop3Connector.Pop3
{
    /// <summary>
    /// Expands the &lt;&lt;Email:...&gt;&gt; and &lt;&lt;Attachment:...&gt;&gt; placeholders of a document base name: the IMAP
    /// connector's replacer (133, linked into this project), in the forms Pop3Util calls it (the attachment is optional).
    /// </summary>
    internal static class EmailPlaceholderReplacer
    {
        internal static string Replace(string input_string, Chilkat.Email email, string email_uid, string attachment_filename = null, int attachment_index = 0)
            => ImapConnector.Imap.EmailPlaceholderReplacer.Replace(input_string, email, email_uid, attachment_filename, attachment_index);
    }

    /// <summary>The owner window handle the application hands in, as the form's owner.</summary>
    internal sealed class SimpleNativeWindow(IntPtr handle) : System.Windows.Forms.IWin32Window
    {
        public IntPtr Handle { get; } = handle;
    }
}
