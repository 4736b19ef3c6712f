/*
 * Clears a campaign's expiry by loading it and calling DoesNotExpire, then commits through the
 * repository's unit of work.
 */
using PriraTor.WebApps.App.Forms.Commands;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Forms.Domain.Entities;
using MediatR;

namespace PriraTor.WebApps.Forms.Commands.Handlers;

public class DontExpireCampaignCommandHandler : IRequestHandler<DontExpireCampaignCommand>
{
    private readonly IRepository<Common.Domain.IDomainEvent> _repository;

    public DontExpireCampaignCommandHandler(IRepository<Common.Domain.IDomainEvent> repository)
    {
        _repository = repository;
    }

    public async Task Handle(DontExpireCampaignCommand request, CancellationToken cancellationToken)
    {
        var campaign = _repository.Get<Campaign>(request.CampaignId);
        // This is the counterpart to Expires: it is used when a campaign should no longer have an
        // expiry date.
        campaign.DoesNotExpire();
        await _repository.UnitOfWork.Commit(cancellationToken);
    }
}
