/*
 * Records a started output run with no user id, taking the given DateTimeOffset converted to a
 * NodaTime Instant as its timestamp.
 */
using System;
using PriraTor.WebApps.Metadata;
using NodaTime.Extensions;

namespace PriraTor.WebApps.Forms.History
{
    public class FormOutputStartedEvent : HistoryEvent
    {
        public FormOutputStartedEvent(DateTimeOffset timestamp) : base(typeof(FormOutputStartedEvent).FullName, null)
        {
            Timestamp = timestamp.ToInstant();
        }

    }
}
