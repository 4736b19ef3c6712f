/*
 * Settings for a scan: the initiator options, job, scan profile, number of pages to scan and the
 * action for the page range.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Documents;

namespace PriraTor.Core.Jobs.Managers
{
    public class ScanBatchOptions
    {
        public InitiatorOptions InitiatorOptions { get; set; }

        public JobConfiguration Job { get; set; }

        public ScanProfileConfiguration ScanProfile { get; set; }

        public int PagesToScan { get; set; }

        public PageRangeActionOptions PagesActionOptions { get; set; }
    }
}
