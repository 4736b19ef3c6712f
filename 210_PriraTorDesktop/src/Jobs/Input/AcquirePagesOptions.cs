using PriraTor.Documents;

namespace PriraTor.Desktop.Jobs.Input
{
    /// <summary>
    /// Options for actions AcquirePages and CopyPages
    /// </summary>
    public class AcquirePagesOptions
    {
        /// <summary>
        /// This is used by InsertPages, AppendPages, and Replace
        /// </summary>
        public BatchPageActions BatchPageAction { get; set; }

        /// <summary>
        /// This is a one based index that determines where the pages will be appended to.
        /// If the index is 1 or less, they will be appended to the front of the batch.
        /// If it is greater than the number of pages in the batch, they will be appended to the end
        /// If overwrite is set to true, then the pages are overwritten
        /// </summary>
        public int TargetPageNumber { get; set; }
    }
}
