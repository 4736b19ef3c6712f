/*
 * Translates DownloadAttachmentTypes values to and from their display names, for settings shown
 * and stored as text.
 */
using System;
using System.Linq;

namespace ImapConnector.Types;

internal static class DownloadAttachmentTypesConverter
{
    private const string ImportTypesOnly = "Import Types Only";
    private const string All = "All";

    /// <summary>
    /// The match is exact and case-sensitive; any other text, null included, throws.
    /// </summary>
    internal static DownloadAttachmentTypes FromName(string value) =>
        value switch
        {
            ImportTypesOnly => DownloadAttachmentTypes.ImportTypesOnly,
            All => DownloadAttachmentTypes.All,
            _ => throw new Exception($"Invalid download attachment type name - {value}")
        };

    /// <summary>
    /// Values other than the two handled here fall back to the Import Types Only name.
    /// </summary>
    internal static string ToName(DownloadAttachmentTypes value) =>
        value switch
        {
            DownloadAttachmentTypes.ImportTypesOnly => ImportTypesOnly,
            DownloadAttachmentTypes.All => All,
            _ => ImportTypesOnly
        };

    /// <summary>
    /// Gives one name per defined enum value, each produced by ToName.
    /// </summary>
    internal static string[] GetNames()
    {
        return Enum.GetValues(typeof(DownloadAttachmentTypes))
            .Cast<DownloadAttachmentTypes>()
            .Select(dt => ToName(dt))
            .ToArray();
    }
}
