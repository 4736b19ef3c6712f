/*
 * Records that a form was dispatched to an address. Handle loads the Form by id only to confirm it
 * exists and throws when it is missing. It then adds a new FormHistory entry holding a
 * FormDispatchedEvent with the request's address and commits the repository's unit of work.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.App.Forms.Commands;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Forms.Domain.Entities;
using PriraTor.WebApps.Forms.History;
using MediatR;

namespace PriraTor.WebApps.Forms.Commands.Handlers
{
    public class AddDispatchEventCommandHandler : IRequestHandler<AddDispatchEventCommand>
    {
        private readonly IRepository<IDomainEvent> _repository;

        public AddDispatchEventCommandHandler(IRepository<IDomainEvent> repository)
        {
            _repository = repository;
        }
        public async Task Handle(AddDispatchEventCommand request, CancellationToken cancellationToken)
        {
            var form = _repository.Get<Form>(request.FormId);
            if (form == null)
            {
                throw new InvalidOperationException($"Cannot find form {request.FormId}");
            }
            // The Form itself is left unchanged; the dispatch is kept only in the history entry
            // created for the same form id.
            _repository.Add(FormHistory.Create(request.FormId, new FormDispatchedEvent(request.ToAddress)));
            await _repository.UnitOfWork.Commit(cancellationToken);
        }
    }
}
