/*
 * Mutable record of one quota threshold alert, where CounterId and the Counter navigation both
 * identify the same counter.
 */
namespace PriraTor.AuthorityServer.Persistence.SqlServer.Models
{
  public class ThroughputQuotaAlertDto
  {
    public int Id { get; set; }
    public int CounterId { get; set; }
    public int QuotaThreshold { get; set; }
    public bool? AlertSent { get; set; }
    public DateTimeOffset? SentAt { get; set; }

    public virtual ThroughputCounterDto Counter { get; set; }
  }
}
