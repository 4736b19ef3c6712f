/*
 * Starts payment tracking for a submission. It creates a charge Payment for the submission id and
 * adds it to the repository. It then calls PaymentStarted on the submission with that payment's id
 * and commits both changes in one unit of work.
 */
using PriraTor.WebApps.App.Forms.Commands;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Forms.Domain.Entities;
using MediatR;
using Serilog;

namespace PriraTor.WebApps.Forms.Commands.Handlers;

public class IssuePaymentCommandHandler : IRequestHandler<IssuePaymentCommand>
{
    private readonly IRepository<IDomainEvent> _repository;
    private readonly ILogger _logger = Log.ForContext<IssuePaymentCommandHandler>();

    public IssuePaymentCommandHandler(IRepository<IDomainEvent> repository)
    {
        _repository = repository;
    }

    public async Task Handle(IssuePaymentCommand request, CancellationToken cancellationToken)
    {
        // Track the payment
        _logger.Debug("Triggering payment for submission {submissionId}", request.SubmissionId);

        Payment paymentRequest = Payment.Charge(request.SubmissionId);

        // The payment is added before the submission is looked up, so a missing submission throws
        // before Commit and nothing from this call is committed.
        _repository.Add(paymentRequest);

        // Get the submission
        Submission? submission = _repository.Get<Submission>(request.SubmissionId);
        if (submission == null)
        {
            throw new InvalidOperationException("Submission does not exist");
        }

        submission.PaymentStarted(paymentRequest.Id);

        await _repository.UnitOfWork.Commit(cancellationToken);
    }
}
