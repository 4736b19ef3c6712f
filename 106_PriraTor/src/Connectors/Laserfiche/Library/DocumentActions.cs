namespace PriraTor.Connectors.Laserfiche.Library
{
    /// <summary>
    /// The explicit numbers 0 to 3 suggest these values may be stored, so renumbering could change
    /// the meaning of existing data.
    /// </summary>
    internal enum DocumentActions
    {
        /// <summary>Position the file(s) in a new version.</summary>
        NewVersion = 0,
        /// <summary>Replace the existing document.</summary>
        ReplacePages = 1,
        /// <summary>Add new pages to the end of an existing document.</summary>
        AppendPages = 2,
        /// <summary>Add new pages to the begining of an existing document.</summary>
        PrependPages = 3
    }
}
