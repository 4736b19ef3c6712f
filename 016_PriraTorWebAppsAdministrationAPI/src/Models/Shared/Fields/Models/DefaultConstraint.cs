/*
 * One default constraint: a property name, an operator string, a placeholder and a flag that hides
 * it.
 */
namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;

public class DefaultConstraint
{
    public string Property { get; set; }
    public string Operator { get; set; }
    public string Placeholder { get; set; }
    public bool Hidden { get; set; }
}
