/*
 * Deletes a form through its aggregate. Handle loads the Form by id and throws
 * InvalidOperationException when it is absent, so nothing is committed in that case. Otherwise it
 * calls Delete and commits the unit of work. Whatever removal takes place is recorded by
 * Form.Delete; this handler touches no stored form data or attachments directly.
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
    public class DeleteFormCommandHandler : IRequestHandler<DeleteFormCommand>
    {
        private readonly IRepository<IDomainEvent> _repository;

        public DeleteFormCommandHandler(IRepository<IDomainEvent> repository)
        {
            _repository = repository;
        }

        public async Task<Unit> Handle(DeleteFormCommand request, CancellationToken cancellationToken)
        {
            var form = _repository.Get<Form>(request.FormId);

            if (form == null)
            {
                throw new InvalidOperationException($"Cannot find form {request.FormId}");
            }

            form.Delete();

            await _repository.UnitOfWork.Commit(cancellationToken);

            return Unit.Value;
        }
    }
}
