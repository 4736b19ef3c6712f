/*
 * Wraps indexing statistics rows in a list that starts empty, not null.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.Administration.API.Models.Management.Usage
{
    public class IndexingUsageStatisticsResult
    {
        public List<IndexingStatisticsResult> Results { get; set; } = new();
    }
}
