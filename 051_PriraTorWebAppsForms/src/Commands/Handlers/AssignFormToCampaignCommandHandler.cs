/*
 * Loads a campaign and a form by id, links the form to that campaign, and commits the change.
 */
using PriraTor.WebApps.App.Forms.Commands;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Forms.Domain.Entities;
using MediatR;

namespace PriraTor.WebApps.Forms.Commands.Handlers;

public class AssignFormToCampaignCommandHandler : IRequestHandler<AssignFormToCampaignCommand>
{
    private readonly IRepository<Common.Domain.IDomainEvent> _repository;

    public AssignFormToCampaignCommandHandler(IRepository<Common.Domain.IDomainEvent> repository)
    {
        _repository = repository;
    }

    public async Task Handle(AssignFormToCampaignCommand request, CancellationToken cancellationToken)
    {
        var campaign = _repository.Get<Campaign>(request.CampaignId);
        var form = _repository.Get<Form>(request.FormId);
        // The id is taken from the loaded campaign rather than straight from the request, so the
        // campaign is read before the link is made.
        form.AssignToCampaign(campaign.Id);
        await _repository.UnitOfWork.Commit(cancellationToken);
    }
}
