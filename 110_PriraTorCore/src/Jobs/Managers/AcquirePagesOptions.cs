/*
 * Batch page action and target page number for acquiring pages.
 */
namespace PriraTor.Core.Jobs.Managers
{
    public class AcquirePagesOptions
    {
        public PriraTor.Documents.BatchPageActions BatchPageAction { get; set; }

        public int TargetPageNumber { get; set; }
    }
}
