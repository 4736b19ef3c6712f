/*
 * Holds one endpoint setting by id: a single value, several values, and a Secret flag.
 */
namespace PriraTor.WebApps.Administration.ExternalApi;

public class EndpointSetting
{
    public string Id { get; set; }
    public string Value { get; set; }
    public string[] Values { get; set; }
    public bool Secret { get; set; }
}
