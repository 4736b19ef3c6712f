/*
 * Records one run of a report configuration. The scheduled, started and completed times stay null
 * until they are set, and a flag shows whether report data exists.
 */
namespace PriraTor.WebApps.Administration.API.Models.Reporting;

public class ReportHistoryItem
{
    public Guid Id { get; set; }
    public Guid ReportConfigurationId { get; set; }
    public string Module { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public bool HasReportData { get; set; }
    public DateTimeOffset Created { get; set; }
    public DateTimeOffset? Started { get; set; }
    public DateTimeOffset? Scheduled { get; set; }
    public DateTimeOffset? Completed { get; set; }
}
