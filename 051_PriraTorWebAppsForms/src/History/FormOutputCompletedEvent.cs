/*
 * Records a completed output run with no user id, taking the given DateTimeOffset converted to a
 * NodaTime Instant as its timestamp.
 */
using System;
using PriraTor.WebApps.Metadata;
using NodaTime.Extensions;

namespace PriraTor.WebApps.Forms.History
{
    public class FormOutputCompletedEvent : HistoryEvent
    {
        public FormOutputCompletedEvent(DateTimeOffset timestamp) : base(typeof(FormOutputCompletedEvent).FullName, null)
        {
            Timestamp = timestamp.ToInstant();
        }

    }
}
