/*
 * Usage figures sent with a sync request: quota used in the current pools, items and forms handled
 * in the past day, and the installation's version, build and URL.
 */
namespace PriraTor.WebApps.License.Cloud.Models
{
    internal class NorvetraLicenseStatisticsModel
    {
        public long? AppCreditUsed { get; set; }
        public long? IndexingQuotaUsed { get; set; }
        public long? FormsQuotaUsed { get; set; }

        public int? IndexingItemsProcessed { get; set; }
        public int? IndexingItemsAdded { get; set; }
        public int? FormsCreated { get; set; }
        public int? FormsProcessed { get; set; }

        public string? Version { get; set; }
        public string? Build { get; set; }
        public string? Url { get; set; }
    }
}
