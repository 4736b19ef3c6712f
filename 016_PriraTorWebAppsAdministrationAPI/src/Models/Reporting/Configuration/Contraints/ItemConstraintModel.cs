/*
 * Adds nothing to ReportDefaultConstraintModel; its type has its own map to ItemConstraint.
 */
namespace PriraTor.WebApps.Administration.API.Models.Reporting.Configuration.Contraints;

public class ItemConstraintModel : ReportDefaultConstraintModel
{
}
