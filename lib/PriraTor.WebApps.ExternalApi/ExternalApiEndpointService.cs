// Part of the external-API endpoint framework (see Modules/IEndpointModule.cs): the service that 089 registers
// over every endpoint module and 016/089 call (endpoint list, connection settings, field configuration), and
// that runs a request through the module of a stored instance.
using Newtonsoft.Json.Linq;
using PriraTor.WebApps.Administration.ExternalApi;
using PriraTor.WebApps.ExternalApi.Modules;
using PriraTor.WebApps.ExternalApi.Operations;
using PriraTor.WebApps.ExternalApi.Settings;
using Serilog;
using StoredSetting = PriraTor.WebApps.Administration.ExternalApi.EndpointSetting;

namespace PriraTor.WebApps.ExternalApi;

public interface IExternalApiEndpointService
{
    Task<IEnumerable<IEndpoint>> GetEndpoints();

    Task<Settings.EndpointSetting[]> GetConnectionSettings(string endpointId);

    JObject GetFieldConfiguration(Guid instanceId, string capabilityId, IEnumerable<StoredSetting> settings);

    Task<EndpointResponse> ProcessRequest(Guid instanceId, string capabilityId, IEnumerable<StoredSetting> settings,
        ExternalApiPayload payload, CancellationToken cancellationToken);
}

public class ExternalApiEndpointService : IExternalApiEndpointService
{
    private readonly IEnumerable<IEndpointModule> _modules;
    private readonly IExternalApiEndpointInstanceRepository _instanceRepository;
    private readonly ILogger _logger = Log.ForContext<ExternalApiEndpointService>();

    public ExternalApiEndpointService(IEnumerable<IEndpointModule> modules, IExternalApiEndpointInstanceRepository instanceRepository)
    {
        _modules = modules;
        _instanceRepository = instanceRepository;
    }

    /// <summary>
    /// The Select is lazy and stays bound to the module list, so the sequence is evaluated again
    /// each time it is enumerated.
    /// </summary>
    public Task<IEnumerable<IEndpoint>> GetEndpoints() => Task.FromResult(_modules.Select(m => m.Endpoint));

    /// <summary>
    /// An unknown endpoint id yields a completed task whose result is null; it does not throw.
    /// </summary>
    public Task<Settings.EndpointSetting[]> GetConnectionSettings(string endpointId) =>
        Task.FromResult(getModule(endpointId)?.Connection);

    public JObject GetFieldConfiguration(Guid instanceId, string capabilityId, IEnumerable<StoredSetting> settings)
    {
        // The module lookup runs before the check, with a null id when the instance is missing;
        // the throw below still fires because it also tests the instance.
        var instance = _instanceRepository.Get(instanceId);
        var module = getModule(instance?.EndpointId);

        if (instance == null || module == null)
            throw new InvalidOperationException("Could not find instance, or endpoint");

        // The instance's stored settings become the connection values and the caller's settings
        // become the capability values; a null collection on either side becomes empty through
        // map.
        return module.GenerateFieldSettings(capabilityId, map(instance.Settings), map(settings));
    }

    public async Task<EndpointResponse> ProcessRequest(Guid instanceId, string capabilityId,
        IEnumerable<StoredSetting> settings, ExternalApiPayload payload, CancellationToken cancellationToken)
    {
        // The checks run in this order: missing instance, then disabled or deleted instance, then
        // no matching module. Each throws InvalidOperationException, and only the first two log a
        // warning.
        var instance = _instanceRepository.Get(instanceId);

        if (instance == null)
        {
            _logger.Warning("Failed to find instance {instanceId}", instanceId);
            throw new InvalidOperationException($"Instance {instanceId} does not exist");
        }

        if (!instance.Enabled || instance.Deleted)
        {
            _logger.Warning("Instance {instanceId} is disabled or deleted", instanceId);
            throw new InvalidOperationException($"Instance {instanceId} is not available");
        }

        var module = getModule(instance.EndpointId)
                     ?? throw new InvalidOperationException($"No endpoint {instance.EndpointId}");

        // Both setting lists are copied into arrays, so the module gets a fixed snapshot of the
        // connection, which comes from the stored instance, and of the per-call settings.
        return await module.ProcessRequest(new ExternalApiContext
        {
            EndpointId = instance.EndpointId,
            CapabilityId = capabilityId,
            Connection = map(instance.Settings).ToArray(),
            Settings = map(settings).ToArray(),
            Payload = payload
        }, cancellationToken);
    }

    /// <summary>
    /// This is an ordinal string match on Endpoint.Id and the first match wins, so a later module
    /// with a duplicate id is never reached; it returns null when nothing matches.
    /// </summary>
    private IEndpointModule getModule(string endpointId) => _modules.FirstOrDefault(m => m.Endpoint.Id == endpointId);

    /// <summary>
    /// Each stored setting is copied into a new SettingValue with its Id, Value and Values; a null
    /// input is treated as empty.
    /// </summary>
    private static IEnumerable<SettingValue> map(IEnumerable<StoredSetting> settings) =>
        (settings ?? []).Select(s => new SettingValue { Id = s.Id, Value = s.Value, Values = s.Values });
}
