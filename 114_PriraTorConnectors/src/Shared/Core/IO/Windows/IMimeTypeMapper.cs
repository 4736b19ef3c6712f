namespace PriraTor.Connectors.Shared.Core.IO.Windows
{
    /// <summary>
    /// map between extension and mime type representations
    /// </summary>
    internal interface IMimeTypeMapper
    {
        /// <summary>
        /// given a valid mime type this method returns the type of file it supports
        /// </summary>
        string QueryExtension(string mime_type);

        /// <summary>
        /// given a valid file extension this method return the mime type of 
        /// file it supports
        /// </summary>
        string QueryMimeType(string extension);
    }
}
