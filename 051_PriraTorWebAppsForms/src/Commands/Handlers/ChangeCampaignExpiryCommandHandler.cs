/*
 * Loads a campaign, sets its expiry to the date given in the command, and commits the change
 * through the repository's unit of work.
 */
using PriraTor.WebApps.App.Forms.Commands;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Forms.Domain.Entities;
using MediatR;

namespace PriraTor.WebApps.Forms.Commands.Handlers;

public class ChangeCampaignExpiryCommandHandler : IRequestHandler<ChangeCampaignExpiryCommand>
{
    private readonly IRepository<Common.Domain.IDomainEvent> _repository;

    public ChangeCampaignExpiryCommandHandler(IRepository<Common.Domain.IDomainEvent> repository)
    {
        _repository = repository;
    }

    public async Task Handle(ChangeCampaignExpiryCommand request, CancellationToken cancellationToken)
    {
        var campaign = _repository.Get<Campaign>(request.CampaignId);
        // The new expiry is recorded on the loaded campaign and only saved when the commit on the
        // next line runs.
        campaign.Expires(request.Expires);
        await _repository.UnitOfWork.Commit(cancellationToken);
    }
}
