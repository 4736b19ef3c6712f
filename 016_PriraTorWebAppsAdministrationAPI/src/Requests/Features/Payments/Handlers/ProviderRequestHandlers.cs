// Written for the build: the handlers of the payment provider type requests (ProviderRequests.cs) and of the
// instance list, read, enable and disable requests that AdministrationPaymentsController sends (not shipped),
// over the provider service and the stored instances, as the create and update handlers beside them. Secret
// setting values are not sent back.
using System.Net;
using PriraTor.WebApps.Administration.API.Models.Features.Payments;
using PriraTor.WebApps.Administration.Payments;
using PriraTor.WebApps.Payments;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;
using ProviderCapability = PriraTor.WebApps.Administration.API.Models.Features.Payments.ProviderCapability;
using SettingValue = PriraTor.WebApps.Administration.API.Models.Features.Payments.SettingValue;

namespace PriraTor.WebApps.Administration.API.Requests.Features.Payments.Handlers;

/// <summary>
/// Read-only handlers over the provider service: the provider list, a provider's connection
/// template, and its capabilities with their templates.
/// </summary>
internal class ProviderRequestHandlers :
    IRequestHandler<GetProvidersRequest, ProviderSummaryModel[]>,
    IRequestHandler<GetProviderTemplateRequest, ProviderTemplateModel>,
    IRequestHandler<GetProviderCapabilitiesRequest, ProviderCapabilitiesResponse>,
    IRequestHandler<GetProviderCapabilityTemplateRequest, ProviderCapabilityTemplateResponse>
{
    private readonly IPaymentProviderService _providerService;

    public ProviderRequestHandlers(IPaymentProviderService providerService) => _providerService = providerService;

    /// <summary>
    /// Each provider becomes a summary through summary, keeping the order in which the service
    /// lists them.
    /// </summary>
    public async Task<ProviderSummaryModel[]> Handle(GetProvidersRequest request, CancellationToken cancellationToken) =>
        (await _providerService.GetProviders()).Select(summary).ToArray();

    public async Task<ProviderTemplateModel> Handle(GetProviderTemplateRequest request, CancellationToken cancellationToken)
    {
        // A provider id with no connection settings answers 404.
        var connection = await _providerService.GetConnectionSettings(request.ProviderId)
                         ?? throw new HttpResponseException(HttpStatusCode.NotFound, null);
        return new ProviderTemplateModel { Settings = SettingTemplateMapper.Map(connection).ToArray() };
    }

    public async Task<ProviderCapabilitiesResponse> Handle(GetProviderCapabilitiesRequest request, CancellationToken cancellationToken)
    {
        var provider = await provide(request.ProviderId);
        // Capabilities carry CanCharge beside their id, name and description; null capabilities
        // give an empty array.
        return new ProviderCapabilitiesResponse
        {
            Provider = summary(provider),
            Capabilities = (provider.Capabilities ?? []).Select(capability => new ProviderCapability
            {
                Id = capability.Id, Name = capability.Name, Description = capability.Description, CanCharge = capability.CanCharge
            }).ToArray()
        };
    }

    public async Task<ProviderCapabilityTemplateResponse> Handle(GetProviderCapabilityTemplateRequest request, CancellationToken cancellationToken)
    {
        var provider = await provide(request.ProviderId);
        // The first capability whose id exactly equals CapabilityId is used; if none matches, the
        // answer is 404.
        var capability = (provider.Capabilities ?? []).FirstOrDefault(c => c.Id == request.CapabilityId)
                         ?? throw new HttpResponseException(HttpStatusCode.NotFound, null);
        // A null capability settings list gives an empty template.
        return new ProviderCapabilityTemplateResponse
        {
            ProviderId = provider.Id,
            Settings = SettingTemplateMapper.Map(capability.GetCapabilitySettings() ?? []).ToArray()
        };
    }

    /// <summary>
    /// Any provider id that the service resolves to null becomes a 404; both capability handlers
    /// share this.
    /// </summary>
    private async Task<IProvider> provide(string providerId) =>
        await _providerService.GetProvider(providerId) ?? throw new HttpResponseException(HttpStatusCode.NotFound, null);

    private static ProviderSummaryModel summary(IProvider provider) => new()
    {
        Id = provider.Id, Name = provider.Name, Description = provider.Description, Website = provider.Website
    };
}

/// <summary>
/// Instance handlers over the repository; find treats deleted instances as missing, and the list
/// hides them.
/// </summary>
internal class InstanceRequestHandlers :
    IRequestHandler<GetInstancesRequest, InstanceSummaryModel[]>,
    IRequestHandler<GetInstanceRequest, InstanceConfigurationModel>,
    IRequestHandler<EnableInstanceRequest>,
    IRequestHandler<DisableInstanceRequest>
{
    private readonly IPaymentProviderInstanceRepository _instances;

    public InstanceRequestHandlers(IPaymentProviderInstanceRepository instances) => _instances = instances;

    /// <summary>
    /// Only instances not marked Deleted are listed; Id becomes the Guid's string form.
    /// </summary>
    public Task<InstanceSummaryModel[]> Handle(GetInstancesRequest request, CancellationToken cancellationToken) =>
        Task.FromResult(_instances.GetAll().Where(instance => !instance.Deleted).Select(instance => new InstanceSummaryModel
        {
            Id = instance.Id.ToString(), Name = instance.Name, Description = instance.Description, Enabled = instance.Enabled, ProviderId = instance.ProviderId
        }).ToArray());

    public Task<InstanceConfigurationModel> Handle(GetInstanceRequest request, CancellationToken cancellationToken)
    {
        var instance = find(request.InstanceId);
        // Secret values answer null. Otherwise Values is used if set, else a single Value becomes
        // a one-item array: Value "abc" with Values null gives ["abc"], and both null gives null.
        return Task.FromResult(new InstanceConfigurationModel
        {
            Id = instance.Id.ToString(),
            ProviderId = instance.ProviderId,
            Name = instance.Name,
            Description = instance.Description,
            Settings = (instance.Settings ?? []).Select(setting => new SettingValue
            {
                Id = setting.Id,
                Value = setting.Secret ? null : setting.Values ?? (setting.Value == null ? null : [setting.Value])
            }).ToArray()
        });
    }

    /// <summary>
    /// Enable and disable share setEnabled, which differs only in the flag it writes.
    /// </summary>
    public Task Handle(EnableInstanceRequest request, CancellationToken cancellationToken) => setEnabled(request.InstanceId, true);

    public Task Handle(DisableInstanceRequest request, CancellationToken cancellationToken) => setEnabled(request.InstanceId, false);

    /// <summary>
    /// Because this method is not async, a 404 from find is thrown straight out of Handle rather
    /// than through the returned task.
    /// </summary>
    private Task setEnabled(Guid instanceId, bool enabled)
    {
        var instance = find(instanceId);
        instance.Enabled = enabled;
        // The whole instance is written back with only Enabled changed; writing the flag it
        // already has still calls Update.
        return _instances.Update(instance);
    }

    /// <summary>
    /// Missing and Deleted instances both answer 404, so every caller of find treats them alike.
    /// </summary>
    private PaymentProviderInstance find(Guid instanceId)
    {
        var instance = _instances.Get(instanceId);
        if (instance == null || instance.Deleted)
            throw new HttpResponseException(HttpStatusCode.NotFound, null);
        return instance;
    }
}
