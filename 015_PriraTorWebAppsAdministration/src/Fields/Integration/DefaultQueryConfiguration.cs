/*
 * Describes the default constraints a search starts with, each naming a property, an operator and
 * a placeholder, and each possibly hidden.
 */
namespace PriraTor.WebApps.Administration.Fields.Integration;

public class DefaultConstraint
{
    public string Property { get; set; }
    public string Operator { get; set; }
    public string Placeholder { get; set; }
    public bool Hidden { get; set; }
}

public class DefaultConstraints
{
    public bool Enabled { get; set; }
    public string Type { get; set; }
    public DefaultConstraint[] Constraints { get; set; }
}
