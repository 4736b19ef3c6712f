// Written for the build: the BRILELIN integration service (IIntegrationService) that 089's BrilelinModule
// registers. Instances come from the integration service's instance list (IntegrationsRepository); actions and
// their setting templates, and an upload action's default properties, from the service's API.
using PriraTor.IntegrationServices.Client;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Integrations.Abstractions;
using PriraTor.WebApps.Integrations.BRILELIN.Templates;
using PriraTor.WebApps.Integrations.Upload;
using PriraTor.WebApps.Util.Filter;

namespace PriraTor.WebApps.Integrations.BRILELIN;

/// <summary>
/// Serves integration administration. Instances come from the repository, while action lists and
/// settings templates come from the client, keyed by the instance id string. Each template method
/// first parses that id as a Guid and loads the instance, then asks the client for the action's
/// settings. A malformed id therefore throws FormatException, and an unknown one throws
/// IntegrationException, before the client is called. GetCustomFieldDefaults does the same load,
/// sends the instance's connection settings mapped through the filter context, and merges the
/// returned built-in fields with the caller's fields.
/// </summary>
public class IntegrationService : IIntegrationService
{
    private readonly IntegrationsRepository _repository;
    private readonly IIntegrationServicesClient _client;
    private readonly SettingsManager _settings;

    public IntegrationService(IntegrationsRepository repository, IIntegrationServicesClient client, SettingsManager settings)
    {
        _repository = repository;
        _client = client;
        _settings = settings;
    }

    /// <summary>
    /// Only checks that the endpoint text is present and not blank. A null anywhere along the
    /// settings chain counts as not configured.
    /// </summary>
    public bool IsConfigured() => !string.IsNullOrWhiteSpace(_settings.Cached?.IntegrationSettings?.Endpoint);

    /// <summary>
    /// Projects each repository record to its Instance and builds a list, so the caller enumerates
    /// a fixed snapshot.
    /// </summary>
    public async Task<IEnumerable<IIntegrationInstance>> GetInstances(CancellationToken cancellationToken) =>
        (await _repository.GetExistingIntegrationInstances(cancellationToken)).Select(r => r.Instance).ToList();

    /// <summary>
    /// A null lookup becomes IntegrationException, so callers never receive a null instance.
    /// </summary>
    public async Task<IIntegrationInstance> GetInstance(Guid instanceId, CancellationToken cancellationToken) =>
        await _repository.GetExistingIntegrationInstance(instanceId, cancellationToken)
        ?? throw new IntegrationException($"Integration instance {instanceId} could not be found");

    /// <summary>
    /// The action-list methods pass the id string straight through and do no local instance lookup,
    /// so an unknown id raises nothing here.
    /// </summary>
    public async Task<IEnumerable<ActionInfo>> GetBrowseActions(string instanceId, CancellationToken cancellationToken) =>
        await _client.GetBrowseActionsAsync(instanceId, null, cancellationToken);

    public async Task<IEnumerable<ActionInfo>> GetLookupActions(string instanceId, CancellationToken cancellationToken) =>
        await _client.GetLookupActionsAsync(instanceId, null, cancellationToken);

    public async Task<IEnumerable<ActionInfo>> GetSearchActions(string instanceId, CancellationToken cancellationToken) =>
        await _client.GetSearchActionsAsync(instanceId, null, cancellationToken);

    public async Task<IEnumerable<ActionInfo>> GetUploadActions(string instanceId, CancellationToken cancellationToken) =>
        await _client.GetUploadActionsAsync(instanceId, null, cancellationToken);

    /// <summary>
    /// The instance is loaded before the template is requested, and both must succeed for a
    /// template to be returned.
    /// </summary>
    public async Task<BrowseTemplate> GetBrowseTemplate(string instanceId, string actionId, CancellationToken cancellationToken) =>
        new BrowseTemplate
        {
            Instance = await GetInstance(Guid.Parse(instanceId), cancellationToken),
            Template = await _client.GetBrowseSettingsAsync(instanceId, actionId, null, cancellationToken)
        };

    public async Task<LookupTemplate> GetLookupTemplate(string instanceId, string actionId, CancellationToken cancellationToken) =>
        new LookupTemplate
        {
            Instance = await GetInstance(Guid.Parse(instanceId), cancellationToken),
            Template = await _client.GetLookupSettingsAsync(instanceId, actionId, null, cancellationToken)
        };

    public async Task<SearchTemplate> GetSearchTemplate(string instanceId, string actionId, CancellationToken cancellationToken) =>
        new SearchTemplate
        {
            Instance = await GetInstance(Guid.Parse(instanceId), cancellationToken),
            Template = await _client.GetSearchSettingsAsync(instanceId, actionId, null, cancellationToken)
        };

    /// <summary>
    /// The upload action's built-in fields as the action answers them for the instance, followed by the given
    /// fields it does not build in (the user's own); a refused request answers its status and errors.
    /// </summary>
    public async Task<CustomFieldDefaultProperties> GetCustomFieldDefaults(string instanceId, IFilterContext filterContext,
        PriraTor.WebApps.Integrations.Authentication.ClientAuthorisation clientAuthorisation, string actionId, UploadField[] fields,
        CancellationToken cancellationToken)
    {
        // Loaded first for its connection settings; a missing instance throws before any request
        // is sent.
        var instance = await GetInstance(Guid.Parse(instanceId), cancellationToken);
        // A null clientAuthorisation is replaced by an empty one before it is mapped.
        var response = await _client.GetDefaultPropertiesAsync(instanceId, actionId, null, new GetDefaultUploadPropertiesRequest
        {
            ClientAuthorisation = ClientAuthorisationMapper.Map(clientAuthorisation ?? new()),
            ConnectionSettings = new SettingValueMapper(filterContext).Map(instance.Connection.Settings)
        }, cancellationToken);

        // A null response or a null field list yields no built-in fields. In that case every
        // caller field is returned, each marked as user custom.
        var builtin = response?.BuiltinFields?.ToList() ?? new List<UploadField>();
        // Names are compared case-insensitively: a caller field named "title" is dropped when the
        // action returns "Title".
        var names = builtin.Select(f => f.FieldName).ToHashSet(StringComparer.OrdinalIgnoreCase);
        // A null fields array means no custom fields. Duplicates among the caller's own fields are
        // kept, because only built-in names are filtered out.
        var custom = (fields ?? Array.Empty<UploadField>()).Where(f => !names.Contains(f.FieldName));
        // A null response counts as SUCCESS with no errors, and only an UNAUTHORISED status sets
        // the interactive flag. Built-in fields come first, then custom ones, each group in its
        // original order.
        return new CustomFieldDefaultProperties
        {
            StatusCode = response?.StatusCode ?? StatusCode.SUCCESS,
            Errors = response?.Errors?.ToList() ?? new List<string>(),
            InteractiveAuthorisationRequired = response?.StatusCode == StatusCode.UNAUTHORISED,
            CustomFields = builtin.Select(f => field(f, false)).Concat(custom.Select(f => field(f, true))).ToList()
        };
    }

    /// <summary>
    /// Copies the field's properties as they are, with IsBrowsable always false; userCustom is the
    /// only thing that tells the two groups apart. A null FieldTypes becomes an empty list.
    /// </summary>
    private static IUploadMetadataItem field(UploadField f, bool userCustom) => new PriraTor.WebApps.Integrations.Upload.UploadMetadataField
    {
        Name = f.FieldName,
        IsBrowsable = false,
        IsIgnored = f.IsIgnored,
        IsUserCustom = userCustom,
        FieldTypes = f.FieldTypes?.ToList() ?? new List<string>(),
        SelectedType = f.SelectedType,
        Mandatory = f.Mandatory,
        SystemMandatory = f.SystemMandatory,
        MaxLength = f.MaxLength,
        SystemMaxLength = f.SystemMaxLength
    };
}
