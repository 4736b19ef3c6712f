/*
 * Internal flat view of a counter's status that adds a file name and a missing-file flag; unlike
 * ThroughputCounterDto, its flags and LastMonthlyReport are non-nullable, so none of them can hold
 * null.
 */
namespace PriraTor.AuthorityServer.Persistence.SqlServer.Models
{
  internal class ThroughputStatusDto
  {
    public int ID { get; set; }
    public string Name { get; set; }
    public string Filename { get; set; }
    public bool FileIsMissing { get; set; }
    public DateTimeOffset Created { get; set; }
    public DateTimeOffset Expires { get; set; }
    public bool PageMode { get; set; }
    public int CurrentCount { get; set; }
    public int Quota { get; set; }
    public string LicenseInfo { get; set; }
    public bool SendMonthlyReport { get; set; }
    public int MonthlyReportDay { get; set; }
    public DateTimeOffset LastMonthlyReport { get; set; }
  }
}
