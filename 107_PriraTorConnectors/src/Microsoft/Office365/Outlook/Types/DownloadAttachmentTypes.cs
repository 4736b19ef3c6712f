namespace PriraTor.Connectors.Microsoft.Office365.Outlook.Types;

/// <summary>
/// Whether only importable file types or all attachments are downloaded.
/// </summary>
internal enum DownloadAttachmentTypes
{
  ImportTypesOnly,
  All,
  // Attachments filtered by the extensions of the types the job imports.
  Extensions = ImportTypesOnly,
}
