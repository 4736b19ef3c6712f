/*
 * Records that a form was opened. Handle confirms the Form exists and throws when it does not. It
 * then adds a FormHistory entry with a FormOpenedEvent carrying the request's user id, IP address
 * and user agent, and commits the unit of work.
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
    public class AddFormOpenedEventCommandHandler : IRequestHandler<AddFormOpenedEventCommand>
    {
        private readonly IRepository<IDomainEvent> _repository;

        public AddFormOpenedEventCommandHandler(IRepository<IDomainEvent> repository)
        {
            _repository = repository;
        }
        public async Task Handle(AddFormOpenedEventCommand request, CancellationToken cancellationToken)
        {
            var form = _repository.Get<Form>(request.FormId);
            if (form == null)
            {
                throw new InvalidOperationException($"Cannot find form {request.FormId}");
            }
            // Nothing is added or committed when the form lookup fails, because the throw above
            // ends Handle first.
            _repository.Add(FormHistory.Create(request.FormId, new FormOpenedEvent(request.UserId, request.IpAddress, request.UserAgent)));
            await _repository.UnitOfWork.Commit(cancellationToken);
        }
    }
}
