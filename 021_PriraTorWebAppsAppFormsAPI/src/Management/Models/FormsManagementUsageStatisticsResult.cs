/*
 * Wraps a list of statistics buckets; Results starts as an empty list rather than null.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.App.Forms.API.Management.Models
{
    public class FormsManagementUsageStatisticsResult
    {
        public List<FormsManagementStatisticsResult> Results { get; set; } = new List<FormsManagementStatisticsResult>();
    }
}
