/*
 * Mutable record of a reset of one counter, keeping the reset count, original value, period and
 * reset date.
 */
namespace PriraTor.AuthorityServer.Persistence.SqlServer.Models
{
  public class TimedResetIDCounterDto
  {
    public int Id { get; set; }
    public int CounterId { get; set; }
    public long ResetCount { get; set; }
    public long OriginalValue { get; set; }
    public string ResetPeriod { get; set; }
    public DateTimeOffset ResetDate { get; set; }
  }
}
