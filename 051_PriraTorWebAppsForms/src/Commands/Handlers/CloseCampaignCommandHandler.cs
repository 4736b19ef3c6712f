/*
 * Closes an existing campaign and commits the change, throwing InvalidOperationException if the id
 * does not resolve to a campaign.
 */
using PriraTor.WebApps.App.Forms.Commands;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Forms.Domain.Entities;
using MediatR;

namespace PriraTor.WebApps.Forms.Commands.Handlers;

public class CloseCampaignCommandHandler : IRequestHandler<CloseCampaignCommand>
{
    private readonly IRepository<Common.Domain.IDomainEvent> _repository;

    public CloseCampaignCommandHandler(IRepository<Common.Domain.IDomainEvent> repository)
    {
        _repository = repository;
    }

    public async Task Handle(CloseCampaignCommand request, CancellationToken cancellationToken)
    {
        var campaign = _repository.Get<Campaign>(request.CampaignId);
        // The null check stops Close from being called on a missing campaign, and no commit
        // happens in that case.
        if (campaign is null)
        {
            throw new InvalidOperationException("Campaign does not exist");
        }
        
        campaign.Close();

        await _repository.UnitOfWork.Commit(cancellationToken);
    }
}
