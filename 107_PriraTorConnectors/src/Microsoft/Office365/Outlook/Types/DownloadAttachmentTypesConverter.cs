/*
 * Maps download attachment type enum values to and from the display names held in the two
 * constants, and lists those names. FromName needs an exact, case-sensitive name and throws on
 * anything else, while ToName never throws.
 */
using System;
using System.Linq;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.Types
{
  internal static class DownloadAttachmentTypesConverter
  {
    const string ImportTypesOnly = "Import Types Only";
    const string All = "All";

    internal static DownloadAttachmentTypes FromName(string value)
    {
      switch (value)
      {
        case ImportTypesOnly: return DownloadAttachmentTypes.ImportTypesOnly;
        case All: return DownloadAttachmentTypes.All;
        default: throw new Exception("Invalid download attachment type name - " + value);
      }
    }

    internal static string ToName(DownloadAttachmentTypes value)
    {
      switch (value)
      {
        case DownloadAttachmentTypes.ImportTypesOnly: return ImportTypesOnly;
        case DownloadAttachmentTypes.All: return All;
        // Any value other than the two listed members falls back to the Import Types Only name.
        default: return ImportTypesOnly;
      }
    }

    internal static string[] GetNames()
    {
      // Yields one name per enum value, in the order Enum.GetValues returns them.
      return Enum.GetValues(typeof(DownloadAttachmentTypes)).Cast<DownloadAttachmentTypes>().Select(ToName).ToArray();
    }
  }
}
