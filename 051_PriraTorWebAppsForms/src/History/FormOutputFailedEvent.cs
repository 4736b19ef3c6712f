/*
 * Records a failed output run with no user id, taking the given DateTimeOffset converted to a
 * NodaTime Instant as its timestamp.
 */
using System;
using PriraTor.WebApps.Metadata;
using NodaTime.Extensions;

namespace PriraTor.WebApps.Forms.History
{
    public class FormOutputFailedEvent : HistoryEvent
    {
        public FormOutputFailedEvent(DateTimeOffset timestamp) : base(typeof(FormOutputFailedEvent).FullName, null)
        {
            Timestamp = timestamp.ToInstant();
        }

    }
}
