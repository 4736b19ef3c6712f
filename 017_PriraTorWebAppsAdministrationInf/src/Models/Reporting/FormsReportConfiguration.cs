/*
 * Forms report configuration that adds page ids, created and last-modified date constraints, and
 * integer form status codes to the base report settings. The two constraint arrays default to
 * empty, while PageIds and FormStatuses default to null.
 */
using PriraTor.WebApps.Administration.Infrastructure.Models.Reporting.Contraints;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Reporting;

public class FormsReportConfiguration : ReportConfiguration
{
    public string[] PageIds { get; set; }
    public CreatedConstraint[] CreatedConstraints { get; set; } = System.Array.Empty<CreatedConstraint>();
    public LastModifiedConstraint[] LastModifiedConstraints { get; set; } = System.Array.Empty<LastModifiedConstraint>();

    public int[] FormStatuses { get; set; }
}
