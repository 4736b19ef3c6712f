// Written for the build: the handler of CreateInstanceRequest (not shipped; UpdateInstanceRequestHandler logs
// under its name). It stores a new, enabled instance of the provider with its settings checked against the
// provider's template, as the update handler does.
using System.Net;
using PriraTor.WebApps.Administration.API.Models.Features.Payments;
using PriraTor.WebApps.Administration.Payments;
using PriraTor.WebApps.Payments;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;
using Serilog;

namespace PriraTor.WebApps.Administration.API.Requests.Features.Payments.Handlers;

public class CreateInstanceRequestHandler : IRequestHandler<CreateInstanceRequest, InstanceSummaryModel>
{
    private readonly IPaymentProviderInstanceRepository _paymentProvidersInstanceRepository;
    private readonly IPaymentProviderService _providerService;
    /// <summary>
    /// Logger tagged with this handler's type.
    /// </summary>
    private readonly ILogger _logger = Log.ForContext<CreateInstanceRequestHandler>();

    public CreateInstanceRequestHandler(IPaymentProviderService providerService, IPaymentProviderInstanceRepository paymentProvidersInstanceRepository)
    {
        _providerService = providerService;
        _paymentProvidersInstanceRepository = paymentProvidersInstanceRepository;
    }

    public async Task<InstanceSummaryModel> Handle(CreateInstanceRequest request, CancellationToken cancellationToken)
    {
        // A missing provider object or an empty provider id answers 400 before any lookup or
        // write.
        if (string.IsNullOrEmpty(request.Provider?.ProviderId))
            throw new HttpResponseException(HttpStatusCode.BadRequest, "A payment provider is required");

        // The provider's connection settings are the template that the request's settings are
        // mapped against.
        var template = await _providerService.GetConnectionSettings(request.Provider.ProviderId);
        var instance = new PaymentProviderInstance
        {
            Id = Guid.NewGuid(),
            ProviderId = request.Provider.ProviderId,
            Name = request.Provider.Name,
            Description = request.Provider.Description,
            Enabled = true,
            Settings = InstanceSettingMapper.MapSettings(request.Provider.Settings, template)
        };
        // The repository's returned id, not the Guid made above, is the one that is logged and
        // answered.
        var id = await _paymentProvidersInstanceRepository.Create(instance);
        _logger.Information("Provider instance {instanceId} created. Returning to user", id);

        // The summary carries only the id, name and enabled flag; the settings are not echoed
        // back.
        return new InstanceSummaryModel { Id = id.ToString(), Name = instance.Name, Enabled = instance.Enabled };
    }
}
