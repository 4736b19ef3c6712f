/*
 * A route on a server instance, identified by id and by name.
 */
namespace PriraTor.WebApps.Integrations.PriraTor;

public class Route
{
    public Guid Id {get; set;}
    public string Name {get; set;}
}
