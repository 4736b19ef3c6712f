/*
 * Reports whether a bulk index operation is running, with its optional operation name and date.
 */
using System;

namespace PriraTor.WebApps.Administration.API.Models.Management.BulkIndex
{
    public class BulkIndexRunningResponse
    {
        public bool IsRunning { get; set; }
        public DateTimeOffset? OlderThanDate { get; set; }
        public string? Operation { get; set; }
    }
}
