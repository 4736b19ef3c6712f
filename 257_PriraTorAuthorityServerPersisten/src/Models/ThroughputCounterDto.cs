/*
 * Mutable record of a throughput counter, holding its quota, current count, page mode, checksum,
 * license info and monthly report settings, plus the collection of quota alerts tied to it.
 */
namespace PriraTor.AuthorityServer.Persistence.SqlServer.Models
{
  public class ThroughputCounterDto
  {
    public ThroughputCounterDto()
    {
      // Starting with an empty set means a newly built instance never has a null alert collection,
      // so callers can add to it at once.
      ThroughputQuotaAlerts = new HashSet<ThroughputQuotaAlertDto>();
    }

    public int Id { get; set; }
    public string Name { get; set; }
    public DateTimeOffset Created { get; set; }
    public DateTimeOffset Expires { get; set; }
    public int Quota { get; set; }
    public bool? PageMode { get; set; }
    public int CurrentCount { get; set; }
    public string Checksum { get; set; }
    public string LicenseInfo { get; set; }
    public bool? SendMonthlyReport { get; set; }
    public int MonthlyReportDay { get; set; }
    public DateTimeOffset? LastMonthlyReport { get; set; }

    public virtual ICollection<ThroughputQuotaAlertDto> ThroughputQuotaAlerts { get; set; }
  }
}
