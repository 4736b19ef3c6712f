/*
 * Renames a campaign: it loads the campaign by id, applies the new name from the command, and
 * commits through the repository's unit of work.
 */
using PriraTor.WebApps.App.Forms.Commands;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Forms.Domain.Entities;
using MediatR;

namespace PriraTor.WebApps.Forms.Commands.Handlers;

internal class ChangeCampaignNameCommandHandler : IRequestHandler<ChangeCampaignNameCommand>
{
    private readonly IRepository<Common.Domain.IDomainEvent> _repository;

    public ChangeCampaignNameCommandHandler(IRepository<Common.Domain.IDomainEvent> repository)
    {
        _repository = repository;
    }

    public async Task Handle(ChangeCampaignNameCommand request, CancellationToken cancellationToken)
    {
        var campaign = _repository.Get<Campaign>(request.CampaignId);
        // The rename takes effect only once the commit below succeeds.
        campaign.Rename(request.Name);
        await _repository.UnitOfWork.Commit(cancellationToken);
    }
}
