/*
 * Deletes the provider instance whose id the request carries. The repository call is synchronous,
 * so the handler does the work before it returns and then hands back MediatR's completed Unit
 * task, which fits the Task return type.
 */
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Payments;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Features.Payments.Handlers;

public class RemovePaymentProviderRequestHandler : IRequestHandler<RemoveInstanceRequest>
{
    private readonly IPaymentProviderInstanceRepository _paymentProvidersInstanceRepository;

    public RemovePaymentProviderRequestHandler(IPaymentProviderInstanceRepository paymentProvidersInstanceRepository)
    {
        _paymentProvidersInstanceRepository = paymentProvidersInstanceRepository;
    }

    public Task Handle(RemoveInstanceRequest request, CancellationToken cancellationToken)
    {
        _paymentProvidersInstanceRepository.Delete(request.InstanceId);
        // Returning a task that is already complete avoids an async state machine, because nothing
        // here is awaited.
        return Unit.Task;
    }
}
