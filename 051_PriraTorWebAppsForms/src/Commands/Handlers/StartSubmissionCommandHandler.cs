using PriraTor.WebApps.App.Forms.Commands;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Forms.Domain.Entities;
using MediatR;
using Serilog;

namespace PriraTor.WebApps.Forms.Commands.Handlers
{
    public class StartSubmissionCommandHandler : IRequestHandler<StartSubmissionCommand>
    {
        private readonly IRepository<Common.Domain.IDomainEvent> _repository;

        private readonly ILogger _logger = Log.ForContext<StartSubmissionCommandHandler>();

        public StartSubmissionCommandHandler(IRepository<Common.Domain.IDomainEvent> repository)
        {
            _repository = repository;
        }

        /// <summary>
        /// A missing submission or form throws; a form that cannot take the submission marks the
        /// submission failed instead of throwing, and a submission that has already failed is left
        /// as it is.
        /// </summary>
        public async Task Handle(StartSubmissionCommand request, CancellationToken cancellationToken)
        {
            _logger.Debug("Starting submission {submissionId}", request.SubmissionId);

            var submission = _repository.Get<Submission>(request.SubmissionId);

            if (submission == null)
            {
                _logger.Warning("Failed to find submission {submissionId} to start", request.SubmissionId);
                
                throw new InvalidOperationException($"Failed to find submission with Id {request.SubmissionId}");
            }

            // The process manager asks again while its record still shows the submission Created,
            // so a start of a submission that has already failed changes nothing.
            if (submission.Status == SubmissionStatus.Failed)
            {
                _logger.Debug("Submission {submissionId} has already failed", request.SubmissionId);

                return;
            }

            var form = _repository.Get<Domain.Entities.Form>(submission.FormId);

            if (form == null)
            {
                throw new InvalidOperationException($"Form {submission.FormId} could not be found");
            }

            // The form records the submission first, and the submission is started only when the
            // form accepts it.
            if (form.CanSubmit())
            {
                form.Submit(submission.Id);
            }
            else
            {
                // Commits only the failed state and returns, so the submission is never started.
                await failSubmission(submission, cancellationToken);

                return;
            }

            submission.Start();      
            
            // This commit carries the correlation id; the failure path commits without one.
            await _repository.UnitOfWork.Commit(cancellationToken, request.CorrelationId);

            _logger.Debug("Submission {submissionId} successfully started", request.SubmissionId);
        }

        private async Task failSubmission(Submission submission, CancellationToken cancellationToken)
        {
            submission.Failed();

            await _repository.UnitOfWork.Commit(cancellationToken);
        }
    }
}
