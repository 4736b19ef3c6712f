namespace PriraTor.Connectors.Shared.Core.IO.Windows;

/// <summary>
/// An interface that allows for the inference of mime-types and extensions
/// </summary>
internal interface IMimeTypeMapper {
    /// <summary>
    /// Returns the default file extension for the given mime-type
    /// </summary>
    /// <param name="mime_type">The mime-type</param>
    /// <returns>The default file extension if found, otherwise null</returns>
    string QueryExtension(string mime_type);

    /// <summary>
    /// Returns associated mime-type for the provided extension.
    /// </summary>
    /// <param name="extension">The file extension</param>
    /// <returns>The associated mime type if found, otherwise null</returns>
    string QueryMimeType(string extension);
}
