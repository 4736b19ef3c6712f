/*
 * Records a new submission for a form and user, and commits it while passing the command's
 * correlation id to the unit of work.
 */
using PriraTor.WebApps.App.Forms.Commands;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Forms.Domain.Entities;
using MediatR;

namespace PriraTor.WebApps.Forms.Commands.Handlers;

public class CreateSubmissionCommandHandler : IRequestHandler<CreateSubmissionCommand>
{
    private readonly IRepository<Common.Domain.IDomainEvent> _repository;

    public CreateSubmissionCommandHandler(IRepository<Common.Domain.IDomainEvent> repository)
    {
        _repository = repository;
    }

    public async Task Handle(CreateSubmissionCommand request, CancellationToken cancellationToken)
    {
        var submission = Submission.Submit(request.FormId, request.UserId);
        _repository.Add(submission);
        // The correlation id from the command goes with the commit, so the stored changes carry
        // the same id as the request.
        await _repository.UnitOfWork.Commit(cancellationToken, correlationId: request.CorrelationId);
    }
}
