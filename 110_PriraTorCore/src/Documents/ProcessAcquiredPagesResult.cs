namespace PriraTor.Core.Documents;

/// <summary>
/// Counts for one processing run and the documents it created.
/// </summary>
public class ProcessAcquiredPagesResult
{
    public int PagesProcessed { get; set; }
    public int TotalBlankPagesRemoved { get; set; }
    public int TotalDuplicateColourSeparatorPagesRemoved { get; set; }
    /// <summary>
    /// Removed pages are the blank pages plus the duplicate colour separator pages; for example 3
    /// and 2 give 5.
    /// </summary>
    public int TotalPagesRemoved => TotalBlankPagesRemoved + TotalDuplicateColourSeparatorPagesRemoved;
    public int PagesInsertedAtIndex { get; set; }
    /// <summary>
    /// The same index as PagesInsertedAtIndex, under the name the desktop scan flow reads.
    /// </summary>
    public int InsertedAtIndex => PagesInsertedAtIndex;
    public List<BatchDocument> NewDocuments { get; set; } = [];
}
