// Written for the build: the provider factory of the BRILELIN integration that 089's BrilelinModule registers (not
// shipped). An instance is one the integration service holds (IntegrationsRepository), or one given as it stands
// (Create); its provider hands each kind of action to the action-provider collections here, over the service's client,
// and asks the service for the user's authorisation. The service offers no table-query or validation actions: those
// collections list none.
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Integrations.Abstractions;
using PriraTor.WebApps.Integrations.Authentication;
using PriraTor.WebApps.Integrations.BRILELIN.Actions;
using IntegrationClient = PriraTor.IntegrationServices.Client;

namespace PriraTor.WebApps.Integrations.BRILELIN;

public class IntegrationProviderFactory : IIntegrationProviderFactory
{
    private readonly SettingsManager _settings;
    private readonly Lazy<IntegrationsRepository> _repository;
    private readonly Lazy<IntegrationClient.IIntegrationServicesClient> _client;

    /// <summary>The repository and client are taken only once an endpoint is set up (without one they can't be made).</summary>
    public IntegrationProviderFactory(SettingsManager settings, Lazy<IntegrationsRepository> repository, Lazy<IntegrationClient.IIntegrationServicesClient> client)
    {
        _settings = settings;
        _repository = repository;
        _client = client;
    }

    /// <summary>Whether an integration service is set up (as IntegrationService.IsConfigured) and holds the instance.</summary>
    public bool CanCreate(Guid instanceId) =>
        !string.IsNullOrWhiteSpace(_settings.Cached?.IntegrationSettings?.Endpoint)
        && _repository.Value.GetExistingIntegrationInstance(instanceId, CancellationToken.None).GetAwaiter().GetResult() != null;

    public async Task<IIntegrationProvider> CreateAsync(Guid instanceId, CancellationToken cancellationToken)
    {
        var instance = await _repository.Value.GetExistingIntegrationInstance(instanceId, cancellationToken)
                       ?? throw new IntegrationNotFoundException([$"Integration instance {instanceId} was not found."]);
        return new IntegrationProvider(instance, _client.Value);
    }

    /// <summary>The provider of the instance as given, with its settings as they stand, whether or not the service holds it.</summary>
    public IIntegrationProvider Create(IIntegrationInstance instance) => new IntegrationProvider(instance, _client.Value);

    private sealed class IntegrationProvider : IIntegrationProvider
    {
        private readonly IIntegrationInstance _instance;
        private readonly IntegrationClient.IIntegrationServicesClient _client;

        public IntegrationProvider(IIntegrationInstance instance, IntegrationClient.IIntegrationServicesClient client)
        {
            _instance = instance;
            _client = client;
            BrowseActions = new BrowseActionProviderCollection(instance, client);
            LookupActions = new LookupActionProviderCollection(instance, client);
            SearchActions = new SearchActionProviderCollection(instance, client);
            UploadActions = new UploadActionProviderCollection(instance, client);
        }

        public Guid InstanceId => _instance.Id;
        public string Name => _instance.Name;
        public string TypeId => _instance.Type.Id;
        public IIntegrationBrowseActionProviderCollection BrowseActions { get; }
        public IIntegrationLookupActionProviderCollection LookupActions { get; }
        public IIntegrationSearchActionProviderCollection SearchActions { get; }
        public IIntegrationUploadActionProviderCollection UploadActions { get; }
        public IIntegrationValidationActionProviderCollection ValidationActions { get; } = new NoActions();
        public IIntegrationTableQueryActionProviderCollection TableQueryActions { get; } = new NoActions();

        public async Task<CheckUserAuthResult> CheckUserAuth(IntegrationOptions options, CancellationToken cancellationToken)
        {
            var response = await _client.CheckUserAuthAsync(_instance.Type.Id, null, request<IntegrationClient.CheckUserAuthRequest>(options), cancellationToken);
            return new CheckUserAuthResult
            {
                StatusCode = response.StatusCode, Errors = response.Errors, InteractiveAuthorisationRequired = response.InteractiveAuthorisationRequired
            };
        }

        public async Task<InteractiveAuthenticationOptions?> GetInteractiveAuthorisationParameters(IntegrationOptions options, CancellationToken cancellationToken)
        {
            var parameters = await _client.GetInteractiveAuthorisationParametersAsync(_instance.Type.Id, null,
                request<IntegrationClient.GetInteractiveAuthorisationParametersRequest>(options), cancellationToken);
            return parameters == null ? null : InteractiveAuthenticationOptionsMapper.Map(parameters);
        }

        private T request<T>(IntegrationOptions options) where T : IntegrationClient.IntegrationRequest, new() => new()
        {
            ClientAuthorisation = ClientAuthorisationMapper.Map(options?.ClientAuthorisation ?? new ClientAuthorisation()),
            ConnectionSettings = SettingValueMapper.FromOptions(options).Map(_instance.Connection.Settings).ToList()
        };
    }

    private sealed class NoActions : IIntegrationValidationActionProviderCollection, IIntegrationTableQueryActionProviderCollection
    {
        IIntegrationValidationActionProvider? IIntegrationValidationActionProviderCollection.CreateActionProvider(string actionId, IntegrationOptions? options) => null;
        IIntegrationTableQueryActionProvider? IIntegrationTableQueryActionProviderCollection.CreateActionProvider(string actionId, IntegrationOptions? options) => null;
        public Task<IReadOnlyList<IntegrationClient.ActionInfo>> GetActionsInfo(CancellationToken cancellationToken) =>
            Task.FromResult<IReadOnlyList<IntegrationClient.ActionInfo>>([]);
    }
}
