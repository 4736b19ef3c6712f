/*
 * A stored server instance: its endpoint, whether it is disabled, SSL checking and authentication.
 */
namespace PriraTor.WebApps.Integrations.PriraTor;

public class Instance
{
    public Guid Id {get; set;}
    public string Name {get; set;}
    public string Endpoint {get; set;}
    public bool Disabled {get; set;}
    public bool IgnoreSslErrors { get; set; }
    public AuthenticationBase Authentication { get; set; }
}
