/*
 * One date bucket of indexing statistics; the date is a DateTimeOffset, unlike the DateTime in the
 * forms version.
 */
using System;

namespace PriraTor.WebApps.Administration.API.Models.Management.Usage
{
    public class IndexingStatisticsResult
    {
        public DateTimeOffset DateData { get; set; }

        public string? DateDisplay { get; set; }

        public int ItemsUploaded { get; set; }

        public int ItemsIndexed { get; set; }
    }
}
