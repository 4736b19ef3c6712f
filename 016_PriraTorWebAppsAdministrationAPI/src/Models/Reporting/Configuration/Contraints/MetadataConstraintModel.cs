/*
 * Adds nothing to ReportDefaultConstraintModel; its type maps separately to MetadataConstraint.
 */
using PriraTor.WebApps.Administration.Infrastructure.Models.Reporting.Contraints;

namespace PriraTor.WebApps.Administration.API.Models.Reporting.Configuration.Contraints
{
    public class MetadataConstraintModel : ReportDefaultConstraintModel
    {
    }
}
