/*
 * Reports whether a cleanup operation is running, with its optional operation name and date.
 */
using System;

namespace PriraTor.WebApps.Administration.API.Models.Management.Cleanup
{
    public class CleanupRunningResponse
    {
        public bool IsRunning { get; set; }
        public DateTimeOffset? OlderThanDate { get; set; }
        public string? Operation { get; set; }
    }
}
