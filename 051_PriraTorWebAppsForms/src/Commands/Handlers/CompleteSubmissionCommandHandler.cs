/*
 * Marks a submission as completed and commits the change, throwing InvalidOperationException
 * naming the id when the submission cannot be found.
 */
using PriraTor.WebApps.App.Forms.Commands;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Forms.Domain.Entities;
using MediatR;

namespace PriraTor.WebApps.Forms.Commands.Handlers;

public class CompleteSubmissionCommandHandler : IRequestHandler<CompleteSubmissionCommand>
{
    private readonly IRepository<Common.Domain.IDomainEvent> _repository;

    public CompleteSubmissionCommandHandler(IRepository<Common.Domain.IDomainEvent> repository)
    {
        _repository = repository;
    }

    public async Task Handle(CompleteSubmissionCommand request, CancellationToken cancellationToken)
    {
        var submission = _repository.Get<Submission>(request.SubmissionId);
        // The exception message carries the requested id, and the unit of work is not committed on
        // this path.
        if (submission is null)
        {
            throw new InvalidOperationException($"Unable to find submission {request.SubmissionId}");
        }
        
        // Completion is recorded on the submission and saved by the commit below.
        submission.Completed();

        await _repository.UnitOfWork.Commit(cancellationToken);
    }
}
