namespace PriraTor.Connectors.Sdk
{
    /// <summary>
    /// Merge document options.
    /// </summary>
    public enum MergeActions
    {
        /// <summary>
        /// Source is added after the target's existing content.
        /// </summary>
        AppendToDocument,
        /// <summary>
        /// Source is added before the target's existing content.
        /// </summary>
        PrependToDocument,
        // The names Core (110) uses for the members above.
        AppendPages = AppendToDocument,
        PrependPages = PrependToDocument,
        // The name the DocuShare Flex connector (237) uses.
        Append = AppendToDocument,
        Prepend = PrependToDocument,
        // The names the connector host (222) maps: AppendDocument is AppendToDocument; AppendPage is its own action.
        AppendDocument = AppendToDocument,
        AppendPage = 2,
        // The TRIM .NET connector (209).
        AppendDocuments = AppendToDocument,
        PrependDocuments = PrependToDocument,
        // The Laserfiche connector (106): merged at the end or the beginning of the file.
        EofMerge = AppendToDocument,
        BofMerge = PrependToDocument,
    }

    /// <summary>
    /// Interface to that allows a connector to join two documents.
    /// </summary>
    /// <remarks>
    /// Added to allow connector to append or prepend a source document to a target.
    /// </remarks>
    public interface IDocumentCombiner
    {
        /// <summary>
        /// Merges either source to target or target to source.
        /// </summary>
        /// <param name="source_file">Filename of source document.</param>
        /// <param name="target_file">Filename of the target.</param>
        /// <param name="merge_action">Merge action to perform. <see cref="MergeActions"/>.</param>
        /// <returns><c>TRUE</c> if successful, <c>FALSE</c> otherwise.</returns>
        bool MergeDocuments(string source_file, string target_file, MergeActions merge_action);
    }
}
