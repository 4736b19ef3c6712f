namespace PriraTor.IO.Windows;

/// <summary>
/// Performs queries using the MIME type &lt;-&gt; extension registry.
/// </summary>
public interface IMimeTypeMapper
{
    /// <summary>
    /// Determines the extension associated with the given mime type from
    /// the registry, including the leading period.
    /// </summary>
    string? QueryExtension(string mime_type);

    /// <summary>
    /// Determines the mime type associated with the given file extension
    /// using the registry.
    /// </summary>
    /// <param name="extension">The file extension, including the leading period.</param>
    string? QueryMimeType(string extension);
}
