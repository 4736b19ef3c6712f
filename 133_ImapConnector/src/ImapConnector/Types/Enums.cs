namespace ImapConnector.Types
{
    /// <summary>Connection security choices; explicit (STARTTLS) and implicit differ in when TLS starts.</summary>
    internal enum SecurityTypes
    {
        NoSecurity,
        ExplicitSSLTLS,
        ImplicitSSLTLS,
    }

    /// <summary>Whether only the attachments of file types the job imports, or all attachments, are downloaded.</summary>
    internal enum DownloadAttachmentTypes
    {
        ImportTypesOnly,
        All
    }
}
