/*
 * Marks an existing submission as completed and saves the change. Handle loads the Submission
 * aggregate by id and throws InvalidOperationException when none is found, so nothing is committed
 * in that case. Otherwise it calls Completed and commits the repository's unit of work, which
 * persists whatever that call recorded. The handler returns Unit because the request has no
 * result.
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
    public class CompleteSubmissionCommandHandler : IRequestHandler<CompleteSubmissionCommand>

    {
        private readonly IRepository<IDomainEvent> _repository;

        public CompleteSubmissionCommandHandler(IRepository<IDomainEvent> repository)
        {
            _repository = repository;
        }

        public async Task<Unit> Handle(CompleteSubmissionCommand request, CancellationToken cancellationToken)
        {
            var submission = _repository.Get<Submission>(request.SubmissionId);

            if (submission == null)
            {
                throw new InvalidOperationException($"Unable to find submission {request.SubmissionId}");
            }

            submission.Completed();

            await _repository.UnitOfWork.Commit(cancellationToken);

            return Unit.Value;
        }
    }
}
