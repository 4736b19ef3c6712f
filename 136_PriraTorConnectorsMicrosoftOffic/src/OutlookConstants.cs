/*
 * Holds shared settings for the Outlook connector: app registration values, date formats, a file
 * size threshold, the default folder, the path separator and the attachment expand clause.
 */
namespace PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary
{
    public class OutlookConstants
    {
        public static readonly string CLIENT_ID = "YOUR_CLIENT_ID";
        public static readonly string CLIENT_SECRET = "YOUR_CLIENT_SECRET";
        public static readonly string DESKTOP_REDIRECT_URL = "http://localhost";
        /// <summary>
        /// In .NET custom formats "/" and ":" are replaced by the culture's separators, so this
        /// output can vary by culture. The UTC format quotes them so they stay literal.
        /// </summary>
        public static readonly string SYSTEM_DATETIME_FORMAT = "yyyy/MM/dd HH:mm:ss";
        public static readonly string UTC_DATETIME_FORMAT = @"yyyy'-'MM'-'dd'T'HH':'mm':'ss'Z'";
        public static readonly int LARGE_FILE_SIZE = 52428800;
        public static readonly string DEFAULT_MAILBOX = "Inbox";
        public static readonly char PATH_SEPARATOR = '/';
        /// <summary>
        /// OData expand clause that loads each message's attachments with only these fields
        /// selected.
        /// </summary>
        public static readonly string MESSAGES_ENUMERATE_EXPAND = $"attachments($select=id,isinline,name,size,contentType)";
    }
}
