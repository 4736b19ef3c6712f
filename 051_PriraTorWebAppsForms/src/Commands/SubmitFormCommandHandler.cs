/*
 * Creates a new submission for a form and returns its id. Handle logs the form id and builds the
 * Submission through Submission.Submit, passing the optional user id. It then adds the submission
 * to the repository and commits the unit of work. The returned Guid is read from submission.Id
 * after the commit succeeds, and a failed commit throws before any id is returned. This handler
 * does not check that the form exists.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Forms.Domain.Entities;
using PriraTor.WebApps.Forms.Forms;
using MediatR;
using Serilog;

namespace PriraTor.WebApps.Forms.Commands
{
    public class SubmitFormCommandHandler : IRequestHandler<SubmitFormCommand, Guid>
    {
        private readonly IRepository<IDomainEvent> _repository;
        private readonly ILogger _logger = Log.ForContext<SubmitFormCommandHandler>();

        public SubmitFormCommandHandler(IRepository<IDomainEvent> repository)
        {
            _repository = repository;
        }

        public async Task<Guid> Handle(SubmitFormCommand request, CancellationToken cancellationToken)
        {
            _logger.Information("Submitting form: {formId}", request.FormId);

            var submission = Submission.Submit(request.FormId, request.UserId);

            _repository.Add(submission);

            await _repository.UnitOfWork.Commit(cancellationToken);

            return submission.Id;
        }
    }
}
