/*
 * Loads the form aggregate named by the command, calls Submitted on it and commits the unit of
 * work. A form that cannot be loaded causes an InvalidOperationException, and nothing is
 * committed.
 */
using PriraTor.WebApps.App.Forms.Commands;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Forms.Domain.Entities;
using MediatR;

namespace PriraTor.WebApps.Forms.Commands.Handlers;

public class MoveFormToReviewCommandHandler : IRequestHandler<MoveFormToReviewCommand>
{
    private readonly IRepository<IDomainEvent> _repository;

    public MoveFormToReviewCommandHandler(IRepository<IDomainEvent> repository)
    {
        _repository = repository;
    }

    public async Task Handle(MoveFormToReviewCommand request, CancellationToken cancellationToken)
    {
        Form form = _repository.Get<Form>(request.FormId);
        if (form == null)
        {
            throw new InvalidOperationException($"Form {request.FormId} does not exist, or could not be loaded");
        }

        // Changes made by Submitted are persisted only by the Commit below.
        form.Submitted();

        await _repository.UnitOfWork.Commit(cancellationToken);
    }
}
