using PriraTor.WebApps.Integrations.Authentication;
using PriraTor.WebApps.Util.Filter;
using System.Collections.Immutable;
using ClientAuthorisation = PriraTor.WebApps.Integrations.Authentication.ClientAuthorisation;

namespace PriraTor.WebApps.Integrations.Abstractions;

public class IntegrationOptions
{
    /// <summary>
    /// Every argument is optional, and null means the item is absent. The properties are get-only,
    /// so a change needs a new instance.
    /// </summary>
    public IntegrationOptions(IFilterContext? filter = null, ClientAuthorisation? clientAuthorisation = null,
        IDictionary<string, string>? instanceOverrides = null, IFilterContext? passwordFilter = null)
    {
        Filter = filter;
        ClientAuthorisation = clientAuthorisation;
        InstanceOverrides = instanceOverrides;
        PasswordFilter = passwordFilter;
    }

    /// <summary>
    /// The same options under the names the populate-default pre-processing stage (056) gives them:
    /// context is the filter, settings the instance overrides and contextWithPasswords the
    /// password filter.
    /// </summary>
    public IntegrationOptions(ClientAuthorisation? clientAuthorisation, IFilterContext? context, IFilterContext? contextWithPasswords,
        IDictionary<string, string>? settings)
        : this(context, clientAuthorisation, settings, contextWithPasswords)
    {
    }

    /// <summary>
    /// Filter object to use when performing any operations using the Integration
    /// </summary>
    public IFilterContext? Filter { get; }

    /// <summary>
    /// Filter object to use when performing any operations using the Integration involving sensitive settings.
    /// This includes interactive authorisation.
    /// </summary>
    public IFilterContext? PasswordFilter { get; }

    /// <summary>
    /// The client's authorisation with the Integration, if such authorisation exists. This is used when the Integration requires a form of
    /// interactive authorisation with the External System.
    /// </summary>
    public ClientAuthorisation? ClientAuthorisation { get; }

    /// <summary>
    /// Null when no overrides were given. This dictionary is kept as passed, not copied.
    /// </summary>
    public IDictionary<string, string>? InstanceOverrides { get; }
}
