namespace PriraTor.Documents
{
    /// <summary>
    /// Document identifier
    /// </summary>
    public interface IDocumentIdentifier
    {
        /// <summary>
        /// Document identifier with Preview Text appended with space.
        /// </summary>
        /// <returns></returns>
        string GetPreview();
        
        /// <summary>
        /// Document identifier.
        /// </summary>
        /// <returns></returns>
        string GetValue();
        /// <summary>
        /// Document Identifier from Cache.
        /// </summary>
        /// <returns></returns>
        string GetCachedValue();
    }
}
