using System;
using System.Linq;

namespace Pop3Connector.Types
{
    /// <summary>Whether only the attachments of file types the job imports, or all attachments, are downloaded.</summary>
    internal enum DownloadAttachmentTypes
    {
        ImportTypesOnly,
        All
    }

    /// <summary>Maps between the display names of the import setting and the DownloadAttachmentTypes values.</summary>
    internal static class DownloadAttachmentTypesConverter
    {
        private const string ImportTypesOnly = "Import Types Only";
        private const string All = "All";

        internal static DownloadAttachmentTypes FromName(string value) =>
            value switch
            {
                ImportTypesOnly => DownloadAttachmentTypes.ImportTypesOnly,
                All => DownloadAttachmentTypes.All,
                _ => throw new Exception($"Invalid download attachment type name - {value}")
            };

        internal static string ToName(DownloadAttachmentTypes value) =>
            value == DownloadAttachmentTypes.All ? All : ImportTypesOnly;

        internal static string[] GetNames() => Enum.GetValues<DownloadAttachmentTypes>().Select(ToName).ToArray();
    }
}
