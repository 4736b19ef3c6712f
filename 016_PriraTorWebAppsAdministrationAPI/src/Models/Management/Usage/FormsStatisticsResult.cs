/*
 * One date bucket of form statistics: the raw date, its display label, and counts of forms created
 * and approved.
 */
using System;

namespace PriraTor.WebApps.Administration.API.Models.Management.Usage
{
    public class FormsStatisticsResult
    {
        public DateTime DateData { get; set; }

        public string? DateDisplay { get; set; }

        public int FormsCreated { get; set; }

        public int FormsApproved { get; set; }
    }
}
