/*
 * An empty subclass of the reporting default constraint model that adds no members.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Reporting.Contraints;

public class LastActionUserConstraintModel : API.Models.Reporting.Configuration.Contraints.ReportDefaultConstraintModel
{
}
