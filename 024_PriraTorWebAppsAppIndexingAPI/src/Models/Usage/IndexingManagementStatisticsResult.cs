/*
 * Per-date usage row: the date value, its display text and counts of items uploaded and indexed.
 */
using System;

namespace PriraTor.WebApps.App.Indexing.API.Models.Usage
{
    public class IndexingManagementStatisticsResult
    {
        public DateTimeOffset DateData { get; set; }
        public string DateDisplay { get; set; }
        public int ItemsUploaded { get; set; }
        public int ItemsIndexed { get; set; }
    }
}
