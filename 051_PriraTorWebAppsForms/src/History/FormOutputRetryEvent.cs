/*
 * Records an output retry with no user id, taking the given DateTimeOffset converted to a NodaTime
 * Instant as its timestamp.
 */
using System;
using PriraTor.WebApps.Metadata;
using NodaTime.Extensions;

namespace PriraTor.WebApps.Forms.History
{
    public class FormOutputRetryEvent : HistoryEvent
    {
        public FormOutputRetryEvent(DateTimeOffset timestamp) : base(typeof(FormOutputRetryEvent).FullName, null)
        {
             Timestamp = timestamp.ToInstant();
        }

    }
}
