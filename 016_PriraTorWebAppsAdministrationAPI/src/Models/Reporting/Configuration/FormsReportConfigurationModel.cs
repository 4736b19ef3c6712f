/*
 * Configures a forms report by adding optional page and status filters to the shared report
 * configuration. Its two constraint lists start as empty arrays rather than null.
 */
using PriraTor.WebApps.Administration.API.Models.Reporting.Configuration.Contraints;

namespace PriraTor.WebApps.Administration.API.Models.Reporting.Configuration;

public class FormsReportConfigurationModel : ReportConfigurationModel
{
    /// <summary>
    /// The constant TypeId value that the forms configuration is identified by.
    /// </summary>
    public const string TypeId = "formsConfig";
    public string[]? PageIds { get; set; }
    public int[]? FormStatuses { get; set; }
    public CreatedConstraintModel[] CreatedConstraints { get; set; } = Array.Empty<CreatedConstraintModel>();
    public LastModifiedConstraintModel[] LastModifiedConstraints { get; set; } = Array.Empty<LastModifiedConstraintModel>();
}
