/*
 * Inputs for importing a file into a batch: initiator options, job, whether the batch is new,
 * selected file details and page-range action options.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Documents;
using PriraTor.Core.Jobs.Managers;

namespace PriraTor.Desktop.Jobs.Managers
{
    class ImportFileOptions
    {
        public InitiatorOptions InitiatorOptions { get; set; }
        public JobConfiguration Job { get; set; }
        public bool IsNewBatch { get; set; }
        public ImportFileDetails Details { get; set; }
        public PageRangeActionOptions PagesActionOptions { get; set; }
    }
}
