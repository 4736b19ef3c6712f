/*
 * Property bag for a report record; RowCount is nullable so it can be absent, and Created,
 * Scheduled, Started and Completed are strings rather than dates.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Migrations.Migrations.Models.StorageContext;

public class ReportDto
{
    public string Name { get; set; }

    public string Description { get; set; }

    public string ReportConfigurationId { get; set; }

    public string ReportData { get; set; }

    public int? RowCount { get; set; }

    public string Created { get; set; }

    public string Scheduled { get; set; }

    public string Started { get; set; }

    public string Completed { get; set; }
}
