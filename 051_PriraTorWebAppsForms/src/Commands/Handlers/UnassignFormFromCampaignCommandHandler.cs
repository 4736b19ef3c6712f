/*
 * Removes a form from its campaign. It loads the form by id and returns without committing when no
 * campaign is assigned. Otherwise it calls UnassignFromCampaign and then commits.
 */
using PriraTor.WebApps.App.Forms.Commands;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Forms.Domain.Entities;
using MediatR;

namespace PriraTor.WebApps.Forms.Commands.Handlers
{
    public class UnassignFormFromCampaignCommandHandler : IRequestHandler<UnassignFormFromCampaignCommand>
    {
        private readonly IRepository<Common.Domain.IDomainEvent> _repository;

        public UnassignFormFromCampaignCommandHandler(IRepository<Common.Domain.IDomainEvent> repository)
        {
            _repository = repository;
        }
        
        public async Task Handle(UnassignFormFromCampaignCommand request, CancellationToken cancellationToken)
        {
            var form = _repository.Get<Domain.Entities.Form>(request.FormId);
            
            // A repeated command is a no-op once CampaignId is null.
            if (!form.CampaignId.HasValue)
            {
                return;
            }

            form.UnassignFromCampaign();

            await _repository.UnitOfWork.Commit(cancellationToken);
        }
    }
}
