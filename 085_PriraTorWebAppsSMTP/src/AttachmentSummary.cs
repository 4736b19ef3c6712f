namespace PriraTor.WebApps.SMTP
{
    /// <summary>
    /// Summary of one attachment, built from its content disposition when a message is received.
    /// </summary>
    public class AttachmentSummary
    {
        /// <summary>
        /// File name of attachment
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Size, in bytes
        /// </summary>
        public long Size { get; set; }
    }
}
