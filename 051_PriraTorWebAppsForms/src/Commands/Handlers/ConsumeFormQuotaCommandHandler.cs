/*
 * Handles a ConsumeFormQuotaCommand through MediatR by passing its submission id and cancellation
 * token to the quota facade's CountQuota.
 */
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.App.Forms.Commands;
using PriraTor.WebApps.Forms.Throughput;
using MediatR;

namespace PriraTor.WebApps.Forms.Commands.Handlers;

public class ConsumeFormQuotaCommandHandler : IRequestHandler<ConsumeFormQuotaCommand, Unit>
{
    private readonly IQuotaFacade _quotaFacade;

    public ConsumeFormQuotaCommandHandler(IQuotaFacade quotaFacade)
    {
        _quotaFacade = quotaFacade;
    }

    public async Task<Unit> Handle(ConsumeFormQuotaCommand request, CancellationToken cancellationToken)
    {
        await _quotaFacade.CountQuota(request.SubmissionId, cancellationToken);
        // Returned only after CountQuota completes, so any exception it throws reaches the sender
        // instead of Unit.
        return Unit.Value;
    }
}
