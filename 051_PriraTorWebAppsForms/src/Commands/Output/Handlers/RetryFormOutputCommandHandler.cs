/*
 * Retries one form output. Handle loads the FormOutput by id and throws when it is missing. It
 * then lets FormOutput.Retry record the change along with the requesting user and commits the unit
 * of work.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Forms.Commands.Output;
using PriraTor.WebApps.Forms.Domain.Entities;
using MediatR;

namespace PriraTor.WebApps.Forms.Commands.Output.Handlers
{
    public class RetryFormOutputCommandHandler : IRequestHandler<RetryFormOutputCommand>
    {
        private readonly IRepository<IDomainEvent> _repository;

        public RetryFormOutputCommandHandler(IRepository<IDomainEvent> repository)
        {
            _repository = repository;
        }
        public async Task Handle(RetryFormOutputCommand request, CancellationToken cancellationToken)
        {
            var output = _repository.Get<FormOutput>(request.FormOutputId);
            if (output == null)
            {
                throw new InvalidOperationException($"Unable to find form output {request.FormOutputId}");
            }
          
            // Any state change is made inside FormOutput.Retry; this handler adds no checks beyond
            // the existence check above.
            output.Retry(request.UserId);

            await _repository.UnitOfWork.Commit(cancellationToken);
        }
    }
}
