/*
 * Deletes a form on behalf of a user and commits the change, throwing InvalidOperationException
 * when the form id cannot be found.
 */
using PriraTor.WebApps.App.Forms.Commands;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Forms.Domain.Entities;
using MediatR;

namespace PriraTor.WebApps.Forms.Commands.Handlers;

public class DeleteFormCommandHandler : IRequestHandler<DeleteFormCommand>
{
    private readonly IRepository<Common.Domain.IDomainEvent> _repository;

    public DeleteFormCommandHandler(IRepository<Common.Domain.IDomainEvent> repository)
    {
        _repository = repository;
    }
    

    public async Task Handle(DeleteFormCommand request, CancellationToken cancellationToken)
    {
        var form = _repository.Get<Form>(request.FormId);
        if (form is null)
        {
            throw new InvalidOperationException($"Cannot find form {request.FormId}");
        }

        // The requesting user id is passed to Delete along with the request, and nothing is saved
        // until the commit below.
        form.Delete(request.UserId);

        await _repository.UnitOfWork.Commit(cancellationToken);
    }
}
