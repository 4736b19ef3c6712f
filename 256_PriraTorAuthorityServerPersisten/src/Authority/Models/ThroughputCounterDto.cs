/*
 * Plain data holder for one throughput counter with its quota, current count and monthly report
 * settings, plus its alert rows. ThroughputMapper turns it into a ThroughputStatus, and the
 * nullable flags and last report date get defaults there.
 */
using System;
using System.Collections.Generic;

namespace PriraTor.AuthorityServer.Persistence.Sqlite.Authority.Models;

public class ThroughputCounterDto
{
    public int ID { get; set; }

    public string Name { get; set; }

    public DateTime Created { get; set; }

    public DateTime Expires { get; set; }

    public int Quota { get; set; }

    public bool? PageMode { get; set; }

    public int CurrentCount { get; set; }

    public string Checksum { get; set; }

    public string LicenseInfo { get; set; }

    public bool? SendMonthlyReport { get; set; }

    /// <summary>
    /// Day of month to send monthly throughput report. (Valid 1-28)
    /// </summary>
    public int MonthlyReportDay { get; set; }

    public DateTime? LastMonthlyReport { get; set; }

    /// <summary>
    /// Starts as an empty HashSet, so a newly built counter never has a null alert collection.
    /// </summary>
    public virtual ICollection<ThroughputQuotaAlertDto> ThroughputQuotaAlerts { get; set; } = new HashSet<ThroughputQuotaAlertDto>();
}
