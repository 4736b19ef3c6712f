/*
 * Wraps form statistics rows in a list that starts empty, not null.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.Administration.API.Models.Management.Usage
{
    public class FormsUsageStatisticsResult
    {
        public List<FormsStatisticsResult> Results { get; set; } = new();
    }
}
