namespace PriraTor.Connectors.Shared.Core.IO.Windows;

/// <summary>
///     Specifies methods of returning MIME-types to specific file extensions.
/// </summary>
internal interface IMimeTypeMapper
{
    /// <summary>
    ///     Attempt to resolve the extension for the specified
    ///     MIME-type, without using the system registry.
    ///     Note: the "extension" will always contain the '.' prefix at position index 0.
    /// </summary>
    string QueryExtension(string mime_type);

    /// <summary>
    ///     Attempt to resolve the MIME-type for the specified
    ///     file-extension, without using the system registry.
    /// </summary>
    /// <remarks>
    ///     The extension must contain the '.' prefix.
    /// </remarks>
    string QueryMimeType(string extension);
}
