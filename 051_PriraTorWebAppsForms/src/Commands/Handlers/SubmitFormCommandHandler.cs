/*
 * Creates a new Submission for a form, user and session through Submission.Submit, adds it to the
 * event-store repository, commits the unit of work and returns the new submission's id.
 */
using PriraTor.WebApps.App.Forms.Commands;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Forms.Domain.Entities;
using MediatR;
using Serilog;

namespace PriraTor.WebApps.Forms.Commands.Handlers;

public class SubmitFormCommandHandler : IRequestHandler<SubmitFormCommand, Guid>
{
    private readonly IRepository<Common.Domain.IDomainEvent> _repository;

    private readonly ILogger _logger = Log.ForContext<SubmitFormCommandHandler>();

    public SubmitFormCommandHandler(IRepository<Common.Domain.IDomainEvent> repository)
    {
        _repository = repository;
    }

    public async Task<Guid> Handle(SubmitFormCommand request, CancellationToken cancellationToken)
    {
        _logger.Information("Submitting form: {formId}", request.FormId);
        
        var submission = Submission.Submit(request.FormId, request.UserId, request.SessionId);

        _repository.Add(submission);

        // Commit is awaited before the id is returned, so a commit failure throws instead of
        // returning an id.
        await _repository.UnitOfWork.Commit(cancellationToken);

        return submission.Id;
    }
}
