// Written for the build: the BRILELIN integration service face that 016's BRILELIN handlers and 089's
// credential handler take and 089's BrilelinModule registers (its IntegrationService was not shipped);
// members are those the callers use.
using PriraTor.IntegrationServices.Client;
using PriraTor.WebApps.Integrations.BRILELIN.Templates;
using PriraTor.WebApps.Integrations.Abstractions;
using PriraTor.WebApps.Util.Filter;

namespace PriraTor.WebApps.Integrations.BRILELIN;

/// <summary>
/// The integration instances of the BRILELIN integration service and their actions and templates.
/// </summary>
public interface IIntegrationService
{
    /// <summary>Whether an integration service endpoint is set up.</summary>
    bool IsConfigured();

    Task<IEnumerable<IIntegrationInstance>> GetInstances(CancellationToken cancellationToken);

    Task<IIntegrationInstance> GetInstance(Guid instanceId, CancellationToken cancellationToken);

    Task<IEnumerable<ActionInfo>> GetBrowseActions(string instanceId, CancellationToken cancellationToken);

    Task<IEnumerable<ActionInfo>> GetLookupActions(string instanceId, CancellationToken cancellationToken);

    Task<IEnumerable<ActionInfo>> GetSearchActions(string instanceId, CancellationToken cancellationToken);

    Task<IEnumerable<ActionInfo>> GetUploadActions(string instanceId, CancellationToken cancellationToken);

    Task<BrowseTemplate> GetBrowseTemplate(string instanceId, string actionId, CancellationToken cancellationToken);

    Task<LookupTemplate> GetLookupTemplate(string instanceId, string actionId, CancellationToken cancellationToken);

    Task<SearchTemplate> GetSearchTemplate(string instanceId, string actionId, CancellationToken cancellationToken);

    Task<CustomFieldDefaultProperties> GetCustomFieldDefaults(string instanceId, IFilterContext filterContext,
        ClientAuthorisation clientAuthorisation, string actionId, UploadField[] fields, CancellationToken cancellationToken);
}
