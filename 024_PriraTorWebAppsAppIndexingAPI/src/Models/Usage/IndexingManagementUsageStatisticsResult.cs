/*
 * List of per-date usage rows that starts empty, so callers can add rows without a null check.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.App.Indexing.API.Models.Usage
{
    public class IndexingManagementUsageStatisticsResult
    {
        public List<IndexingManagementStatisticsResult> Results { get; set; } = new List<IndexingManagementStatisticsResult>();
    }
}
