// Written for the build: the store of integration instances that 016's BRILELIN handlers take and 089's
// BrilelinModule registers (not shipped). The integration service keeps the types and instances; this reads
// and writes them through IIntegrationServicesClient and joins each instance to its type and the type's
// connection settings.
using PriraTor.IntegrationServices.Client;
using PriraTor.WebApps.Integrations.Abstractions;

namespace PriraTor.WebApps.Integrations.BRILELIN;

/// <summary>
/// Keeps no state of its own; every integration type and instance lives in the integration service
/// and is read and written through the client, and each read instance is joined to its type and
/// that type's setting definitions.
/// </summary>
public class IntegrationsRepository
{
    private readonly IIntegrationServicesClient _client;

    public IntegrationsRepository(IIntegrationServicesClient client)
    {
        _client = client;
    }

    public async Task<IEnumerable<IIntegrationType>> GetIntegrationTypes(CancellationToken cancellationToken)
    {
        var types = await _client.GetIntegrationTypesAsync(cancellationToken: cancellationToken);
        // A null answer from the service gives an empty list; each description is wrapped in a
        // ServiceIntegrationType.
        return (types ?? []).Select(type => (IIntegrationType)new ServiceIntegrationType(type)).ToList();
    }

    /// <summary>
    /// Every configured instance; one the service marks with an error comes back with HasError set.
    /// </summary>
    public async Task<IEnumerable<IntegrationInstanceResult>> GetExistingIntegrationInstances(CancellationToken cancellationToken)
    {
        var integrations = await _client.GetIntegrationsAsync(cancellationToken: cancellationToken) ?? [];
        // Types are fetched once per call and shared by every instance, but each instance of a
        // known type still costs one settings-definitions call in toInstance, so N instances take
        // up to N+2 service calls.
        var types = await typesById(cancellationToken);
        var results = new List<IntegrationInstanceResult>();
        foreach (var integration in integrations)
        {
            var instance = await toInstance(integration, types, cancellationToken);
            // HasError is also true for an instance whose type is unknown, because toInstance
            // fills in an error message for that case.
            results.Add(new IntegrationInstanceResult(instance, !string.IsNullOrEmpty(instance.ErrorMessage)));
        }

        return results;
    }

    /// <summary>
    /// The stored instance, or null when the service holds none with this id.
    /// </summary>
    public async Task<ServiceIntegrationInstance?> GetExistingIntegrationInstance(Guid id, CancellationToken cancellationToken)
    {
        IntegrationDescription integration;
        try
        {
            integration = await _client.GetIntegrationAsync(id, cancellationToken: cancellationToken);
        }
        catch (ApiException e) when (e.StatusCode == 404)
        {
            return null;
        }

        // Types are fetched only once the instance is known to exist.
        return integration == null ? null : await toInstance(integration, await typesById(cancellationToken), cancellationToken);
    }

    /// <summary>
    /// A new, unsaved instance of the type with a new id and each connection setting at its default value.
    /// </summary>
    public async Task<ServiceIntegrationInstance> GenerateNewIntegrationInstanceTemplate(string typeId, CancellationToken cancellationToken)
    {
        var types = await typesById(cancellationToken);
        // The lookup ignores case, so a typeId of "abc" finds a type whose id is "ABC".
        if (!types.TryGetValue(typeId, out var type))
            throw new IntegrationException($"Integration type {typeId} is not offered by the integration service");

        // A definition that already carries a Value keeps it; otherwise its DefaultValue is used.
        var definitions = await _client.GetIntegrationTypeSettingsAsync(typeId, cancellationToken: cancellationToken) ?? [];
        return new ServiceIntegrationInstance
        {
            Id = Guid.NewGuid(),
            Type = type,
            Connection = new IntegrationConnection
            {
                Settings = definitions.Select(definition => new InstanceSetting
                {
                    Id = definition.Id,
                    Value = definition.Value ?? definition.DefaultValue,
                    Template = definition
                }).ToArray()
            }
        };
    }

    /// <summary>
    /// No cancellation token is passed, and toDescription keeps only each setting's Id and Value.
    /// </summary>
    public Task AddConnectorInstance(IIntegrationInstance instance) =>
        _client.CreateIntegrationAsync(toDescription(instance));

    public Task UpdateExistingConnectorInstance(IIntegrationInstance instance) =>
        _client.UpdateIntegrationAsync(instance.Id, toDescription(instance));

    public Task<ServiceInformation> GetCurrentIntegrationServiceInfo(CancellationToken cancellationToken) =>
        _client.GetServiceInformationAsync(cancellationToken: cancellationToken);

    /// <summary>
    /// ToDictionary throws if the service returns two types whose ids differ only by case.
    /// </summary>
    private async Task<Dictionary<string, IIntegrationType>> typesById(CancellationToken cancellationToken) =>
        (await GetIntegrationTypes(cancellationToken)).ToDictionary(type => type.Id, StringComparer.OrdinalIgnoreCase);

    private async Task<ServiceIntegrationInstance> toInstance(IntegrationDescription integration,
        IReadOnlyDictionary<string, IIntegrationType> types, CancellationToken cancellationToken)
    {
        // A null TypeId becomes the empty string because Dictionary.TryGetValue throws on a null
        // key.
        types.TryGetValue(integration.TypeId ?? string.Empty, out var type);
        // With no matching type there are no definitions, so the instance comes back with no
        // settings and any stored values are dropped.
        var definitions = type == null
            ? []
            : await _client.GetIntegrationTypeSettingsAsync(type.Id, cancellationToken: cancellationToken) ?? [];
        var values = integration.Settings ?? [];

        return new ServiceIntegrationInstance
        {
            Id = integration.Id,
            Name = integration.Name,
            Description = integration.Description,
            ErrorMessage = type == null && integration.ErrorMessage == null
                ? $"Integration type {integration.TypeId} is not offered by the integration service"
                : integration.ErrorMessage,
            Type = type ?? new ServiceIntegrationType(new IntegrationTypeDescription { Id = integration.TypeId, DisplayName = integration.TypeId }),
            Connection = new IntegrationConnection
            {
                Settings = definitions.Select(definition => new InstanceSetting
                {
                    Id = definition.Id,
                    Value = values.FirstOrDefault(value => value.Id == definition.Id)?.Value ?? definition.DefaultValue,
                    Template = definition
                }).ToArray()
            }
        };
    }

    /// <summary>
    /// A null Type gives a null TypeId, and a null Connection or Settings gives an empty settings
    /// list.
    /// </summary>
    private static IntegrationDescription toDescription(IIntegrationInstance instance) => new()
    {
        Id = instance.Id,
        TypeId = instance.Type?.Id,
        Name = instance.Name,
        Description = instance.Description,
        Settings = (instance.Connection?.Settings ?? []).Select(setting => new SettingValue { Id = setting.Id, Value = setting.Value }).ToList()
    };
}

/// <summary>
/// An instance as the integration service reports it, and whether it has an error.
/// </summary>
public record IntegrationInstanceResult(IIntegrationInstance Instance, bool HasError);

/// <summary>
/// An integration instance read from (or about to be written to) the integration service.
/// </summary>
public class ServiceIntegrationInstance : IIntegrationInstance
{
    public Guid Id { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public IIntegrationType Type { get; set; }
    /// <summary>
    /// Starts non-null, so callers can read Connection.Settings without a null check unless it is
    /// set to null.
    /// </summary>
    public IntegrationConnection Connection { get; set; } = new();
    public string ErrorMessage { get; set; }
}

/// <summary>
/// A read-only view that forwards each property to the wrapped type description, so it reflects
/// that description's values.
/// </summary>
internal class ServiceIntegrationType : IIntegrationType
{
    private readonly IntegrationTypeDescription _type;

    public ServiceIntegrationType(IntegrationTypeDescription type) => _type = type;

    public string Id => _type.Id;
    public string DisplayName => _type.DisplayName;
    public bool Browsable => _type.Browsable;
    public bool Lookupable => _type.Lookupable;
    public bool Searchable => _type.Searchable;
    public bool Uploadable => _type.Uploadable;
    public bool SupportsTableQuery => _type.SupportsTableQuery;
    public bool SupportsValidation => _type.SupportsValidation;
}
