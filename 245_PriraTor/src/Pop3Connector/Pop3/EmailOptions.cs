using Pop3Connector.Types;

namespace Pop3Connector.Pop3
{
    /// <summary>The POP3 server and account a session connects to (Connector.ParseConnectionSettings).</summary>
    internal class EmailConnectionOptions
    {
        public string Server { get; set; }
        public int Port { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public SecurityTypes SecurityType { get; set; }
    }

    /// <summary>Which messages are downloaded and what is written for each (the import actions' settings).</summary>
    internal class EmailDownloadOptions
    {
        /// <summary>The most messages to download; 0 or less downloads all.</summary>
        public int DownloadCountLimit { get; set; }
        public string DocumentBaseName { get; set; }
        public bool CreateEmailIndexFile { get; set; }
        public bool ConvertHtmlBodyToXml { get; set; }
        public string[] HtmlTagsToRemove { get; set; }
        public bool GenerateEmlFile { get; set; }
        /// <summary>Attachment extensions (without "*.") to download; null downloads all.</summary>
        public string[] AllowedAttachments { get; set; }
        public bool FilterEmailsByAttachments { get; set; }
    }

    /// <summary>One message as the selection form lists it.</summary>
    internal class EmailItem
    {
        public string Uidl { get; set; }
        public string Subject { get; set; }
        public string From { get; set; }
        public string Received { get; set; }
        public int NumAttachments { get; set; }
        public long SizeInBytes { get; set; }
        public string BodyText { get; set; }
        public bool UseHTMLFormat { get; set; }
    }

    /// <summary>The outcome of a download: succeeded, cancelled by the user, or failed with a message.</summary>
    internal class DownloadResult
    {
        public bool Succeeded { get; set; }
        public bool Cancelled { get; set; }
        public string ErrorMessage { get; set; }

        public static DownloadResult Success() => new DownloadResult { Succeeded = true };

        public static DownloadResult Error(string error_message) => new DownloadResult { ErrorMessage = error_message };
    }

    internal static class CkDateTimeExtensions
    {
        public static DateTime AsLocalDateTime(this Chilkat.CkDateTime date) => new DateTime(date.GetAsDateTimeTicks(true), DateTimeKind.Local);

        public static DateTime AsUtcDateTime(this Chilkat.CkDateTime date) => new DateTime(date.GetAsDateTimeTicks(false), DateTimeKind.Utc);
    }
}
