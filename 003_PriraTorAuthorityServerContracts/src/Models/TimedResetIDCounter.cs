/*
 * Tracks a timed reset for an ID counter: its reset count, original value, period and reset date.
 * The period is held as text rather than as the ResetPeriod enum.
 */
using System;

namespace PriraTor.AuthorityServer.Contracts.Models
{
    public class TimedResetIDCounter
    {
        public int ID { get; set; }
        public int IDCounterID { get; set; }
        public long ResetCount { get; set; }
        public long OriginalValue { get; set; }
        public string ResetPeriod { get; set; }
        public DateTime ResetDate { get; set; }
    }
}
