/*
 * Updates a stored payment provider instance. It loads the instance, answers 404 when none exists,
 * fetches the provider's connection-setting template, and overwrites name, description and
 * settings from the request before saving through the repository. The settings are rebuilt in full
 * by InstanceSettingMapper, so any optional setting left out of the request is not kept. A missing
 * required setting makes the mapper throw a 400 before Update is called, so the repository
 * receives no changes in that case.
 */
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Payments;
using PriraTor.WebApps.Payments;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;
using Serilog;

namespace PriraTor.WebApps.Administration.API.Requests.Features.Payments.Handlers;

public class UpdateInstanceRequestHandler : IRequestHandler<UpdateInstanceRequest>
{
    private readonly IPaymentProviderInstanceRepository _paymentProvidersInstanceRepository;
    private readonly IPaymentProviderService _providerService;
    private readonly ILogger _logger = Log.ForContext<CreateInstanceRequestHandler>();

    public UpdateInstanceRequestHandler(IPaymentProviderService providerService, IPaymentProviderInstanceRepository paymentProvidersInstanceRepository)
    {
        _providerService = providerService;
        _paymentProvidersInstanceRepository = paymentProvidersInstanceRepository;
    }

    public async Task Handle(UpdateInstanceRequest request, CancellationToken cancellationToken)
    {
        var id = request.InstanceId;
        // Fetched with request.InstanceId; the id local is used only by the log message at the
        // end.
        var instance = _paymentProvidersInstanceRepository.Get(request.InstanceId);

        if (instance == null)
        {
            throw new HttpResponseException(HttpStatusCode.NotFound);
        }

        // The template comes from the instance's stored ProviderId, so an update cannot move an
        // instance to a different provider.
        var template = await _providerService.GetConnectionSettings(instance.ProviderId);
        instance.Name = request.Instance.Name;
        instance.Description = request.Instance.Description;
        // The instance is set to enabled on every update, whatever it was before.
        instance.Enabled = true;
        instance.ProviderId = instance.ProviderId;
        // If this throws, the in-memory instance has already had its name and description changed,
        // but Update below never runs.
        instance.Settings = InstanceSettingMapper.MapSettings(request.Instance.Settings, template);

        await _paymentProvidersInstanceRepository.Update(instance);
        _logger.Information("Provider instance {instanceId} updated. Returning to user", id);
    }
}
