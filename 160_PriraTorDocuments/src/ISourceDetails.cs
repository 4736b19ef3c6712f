namespace PriraTor.Documents
{
    /// <summary>
    /// Common source of a file.
    /// </summary>
    /// <remarks>File location and original name.</remarks>
    public interface ISourceDetails
    {
        /// <summary>
        /// Location of file source, which might be on another computers or via http.
        /// </summary>
        string SourceLocation { get; }
        /// <summary>
        /// File Name of file on source location.
        /// </summary>
        string OriginalFileName { get; }
    }
}
