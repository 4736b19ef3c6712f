/*
 * Bundles an optional filter context, client authorisation and instance overrides into one object.
 * Every constructor argument defaults to null, so any property may be null.
 */
using PriraTor.IntegrationServices.Client;
using PriraTor.WebApps.Util.Filter;

namespace PriraTor.WebApps.Integrations.BRILELIN;

public class IntegrationOptions
{
    public IntegrationOptions(IFilterContext filter = null, ClientAuthorisation clientAuthorisation = null, IDictionary<string, string> instanceOverrides = null)
    {
        Filter = filter;
        ClientAuthorisation = clientAuthorisation;
        InstanceOverrides = instanceOverrides;
    }

    /// <summary>
    /// The private setters mean only the constructor assigns these properties.
    /// </summary>
    public IFilterContext Filter { get; private set; }
    public ClientAuthorisation ClientAuthorisation { get; private set; }
    public IDictionary<string, string> InstanceOverrides { get; private set; }
}
