/*
 * Opens a campaign: loads the Campaign aggregate by the command's id, calls Open on it and
 * commits. A missing campaign throws InvalidOperationException before any change is made or
 * committed.
 */
using PriraTor.WebApps.App.Forms.Commands;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Forms.Domain.Entities;
using MediatR;

namespace PriraTor.WebApps.Forms.Commands.Handlers;

public class OpenCampaignCommandHandler : IRequestHandler<OpenCampaignCommand>
{
    private readonly IRepository<IDomainEvent> _repository;

    public OpenCampaignCommandHandler(IRepository<IDomainEvent> repository)
    {
        _repository = repository;
    }

    public async Task Handle(OpenCampaignCommand request, CancellationToken cancellationToken)
    {
        Campaign? campaign = _repository.Get<Campaign>(request.CampaignId);
        if (campaign == null)
        {
            throw new InvalidOperationException("Campaign does not exist");
        }

        // Commit here takes no correlation id, unlike the payment handlers.
        campaign.Open();

        await _repository.UnitOfWork.Commit(cancellationToken);
    }
}
