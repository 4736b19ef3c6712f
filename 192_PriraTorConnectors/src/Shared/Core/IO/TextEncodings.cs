namespace PriraTor.Connectors.Shared.Core.IO
{
    /// <summary>
    /// Contains string encodings
    /// </summary>
    internal enum TextEncodings
    {
        /// <summary>
        /// Encoding is unknown
        /// </summary>
        Unknown,

        /// <summary>
        /// US-ASCII
        /// </summary>
        Ascii,

        /// <summary>
        /// UTF-7
        /// </summary>
        Utf7,

        /// <summary>
        /// UTF 8
        /// </summary>
        Utf8,

        /// <summary>
        /// UTF-16 little endian
        /// </summary>
        Utf16LE,

        /// <summary>
        /// UTF-16 big endian
        /// </summary>
        Utf16BE,

        /// <summary>
        /// UTF-32 little endian
        /// </summary>
        Utf32LE,

        /// <summary>
        /// UTF-32 big endian
        /// </summary>
        Utf32BE
    }
}
