/*
 * Mutable data shape for one observee node: its observee and node summaries, parent and child
 * entries, two file-permission flags and a child count.
 */
namespace PriraTor.WebApps.App.Monitoring.API.Models
{
    public class ObserveeNode
    {
        public ObserveeSummary Observee { get; set; }
        public NodeSummary Node { get; set; }
        public ObserveeNodeChild[] Parents { get; set; }
        public ObserveeNodeChild[] Children { get; set; }
        public bool AllowDownloadingFiles { get; set; }
        public bool AllowDeletingFiles { get; set; }
        public int TotalChildren { get; set; }
    }
}
