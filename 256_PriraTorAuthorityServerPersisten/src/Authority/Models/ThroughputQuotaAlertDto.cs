/*
 * Plain data holder for one quota alert threshold of a counter, with whether and when it was sent.
 */
using System;

namespace PriraTor.AuthorityServer.Persistence.Sqlite.Authority.Models;

public class ThroughputQuotaAlertDto
{
    public int ID { get; set; }

    public int CounterID { get; set; }

    /// <summary>
    /// Percentage of quota remaining. 0-100%
    /// </summary>
    public int QuotaThreshold { get; set; }

    public bool? AlertSent { get; set; }

    public DateTime? SentAt { get; set; }

    /// <summary>
    /// The null! initialiser only quiets nullable warnings; the reference is still null until
    /// something assigns it.
    /// </summary>
    public virtual ThroughputCounterDto Counter { get; set; } = null!;
}
