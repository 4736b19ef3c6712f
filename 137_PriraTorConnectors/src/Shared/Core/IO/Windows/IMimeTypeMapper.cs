namespace PriraTor.Connectors.Shared.Core.IO.Windows;

/// <summary>
/// Interface to map a MIME type to an extension and visa versa
/// </summary>
internal interface IMimeTypeMapper
{
  /// <summary>
  /// Gets the extension from a given MIME type
  /// </summary>
  string QueryExtension(string mime_type);

  /// <summary>
  /// Gets the MIME type from a given file extension
  /// </summary>
  string QueryMimeType(string extension);
}
