/*
 * A named group of instances, listed in Members by instance id.
 */
namespace PriraTor.WebApps.Integrations.PriraTor;

public class Pool
{
    public Guid Id {get; set;}
    public string Name {get; set;}
    public string Description {get; set;}
    public IEnumerable<Guid> Members {get; set;}
}
