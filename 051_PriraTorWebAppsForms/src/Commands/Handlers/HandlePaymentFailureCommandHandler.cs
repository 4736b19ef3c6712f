/*
 * Handles a failed payment by marking the submission's payment as failed and the form's submit as
 * failed, then commits both changes together.
 */
using PriraTor.WebApps.App.Forms.Commands;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Forms.Domain.Entities;
using MediatR;

namespace PriraTor.WebApps.Forms.Commands.Handlers;

public class HandlePaymentFailureCommandHandler : IRequestHandler<HandlePaymentFailureCommand>
{
    private readonly IRepository<Common.Domain.IDomainEvent> _repository;

    public HandlePaymentFailureCommandHandler(IRepository<Common.Domain.IDomainEvent> repository)
    {
        _repository = repository;
    }

    public async Task Handle(HandlePaymentFailureCommand request, CancellationToken cancellationToken)
    {
        var submission = _repository.Get<Submission>(request.SubmissionId);
        var form = _repository.Get<Form>(request.FormId);
        // Both entities are changed before the single commit, so the submission failure and the
        // form failure are saved in the same unit of work.
        submission.PaymentFailed();
        form.SubmitFailed();
        await _repository.UnitOfWork.Commit(cancellationToken);
    }
}
