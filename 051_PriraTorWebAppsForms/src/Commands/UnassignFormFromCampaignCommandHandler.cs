/*
 * Detaches a form from its campaign. Handle loads the Form by id and returns early, without
 * committing, when the form has no CampaignId. Otherwise it calls UnassignFromCampaign and commits
 * the unit of work so the change is saved.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Forms.Domain.Entities;
using MediatR;

namespace PriraTor.WebApps.Forms.Commands
{
    public class UnassignFormFromCampaignCommandHandler : IRequestHandler<UnassignFormFromCampaignCommand>
    {
        private readonly IRepository<IDomainEvent> _repository;

        public UnassignFormFromCampaignCommandHandler(IRepository<IDomainEvent> repository)
        {
            _repository = repository;
        }

        public async Task<Unit> Handle(UnassignFormFromCampaignCommand request, CancellationToken cancellationToken)
        {
            var form = _repository.Get<Form>(request.FormId);

            // Sending the command again for a form that is already unassigned does nothing,
            // because no change is made and no commit happens.
            if (!form.CampaignId.HasValue)
            {
                return Unit.Value;
            }

            form.UnassignFromCampaign();

            await _repository.UnitOfWork.Commit(cancellationToken);

            return Unit.Value;
        }
    }
}
