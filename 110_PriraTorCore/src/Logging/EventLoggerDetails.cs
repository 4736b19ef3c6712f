/*
 * Holds the per-target state kept by EventLogManager; only Enabled and MinSeverity change after a
 * target is created.
 */
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Logging
{
    public class EventLoggerDetails
    {
        public required string LoggerId { get; init; }
        public required IEventLogger EventLogger { get; init; }
        public bool Enabled { get; set; }
        public bool SkipRememberedEvents { get; init; }
        public required LogLevel MinSeverity { get; set; }
    }
}
