/*
 * Creates a queue from a create-queue command and picks its name by the runtime type of the
 * command's Details. A personal configuration must carry an Email that matches the EmailRegex
 * pattern, and the queue is named by its lowercased form. A shared configuration uses its Name, or
 * "default" when that is null. The new aggregate is added to the repository, the unit of work is
 * committed, and the new queue's id is returned.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Indexing.Commands;
using PriraTor.WebApps.Indexing.Domain.Commands.Queue;
using PriraTor.WebApps.Indexing.Domain.Queue;
using JetBrains.Annotations;
using MediatR;

namespace PriraTor.WebApps.Indexing.CommandHandlers.Queue
{
    [UsedImplicitly]
    internal class CreateQueueCommandHandler : IRequestHandler<CreateQueueCommand, Guid>
    {
        private readonly IRepository<IDomainEvent> _queueRepository;
        private readonly string EmailRegex = @"^(?i)(?(\"")(\"".+?(?<!\\)\""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-0-9a-z]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$";

        public CreateQueueCommandHandler(IRepository<IDomainEvent> queueRepository)
        {
            _queueRepository = queueRepository;
        }

        public async Task<Guid> Handle(CreateQueueCommand message, CancellationToken ct)
        {
            Domain.Queue.Queue queue;
            // Any Details type other than these two configurations, including null, falls to the
            // default case and throws.
            switch (message.Details)
            {
                case OpenPersonalQueueConfiguration personal:
                    guardPersonal(personal);
                    queue = Domain.Queue.Queue.Create(personal.TypeId, personal.Email.ToLowerInvariant());
                    break;
                case OpenSharedQueueConfiguration shared:
                    queue = Domain.Queue.Queue.Create(shared.TypeId, shared.Name ?? "default");
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(message.Details));
            }

            // Add only registers the aggregate. Nothing is stored until Commit completes, and the
            // id is returned only after that.
            _queueRepository.Add(queue);
            await _queueRepository.UnitOfWork.Commit(ct);

            return queue.Id;
        }

        private void guardPersonal(OpenPersonalQueueConfiguration personal)
        {
            // A null Email is rejected before Regex.IsMatch is called, because IsMatch throws on
            // null input.
            if (personal.Email == null || !Regex.IsMatch(personal.Email, EmailRegex))
            {
                throw new InvalidOperationException("Attempting to create a personal queue using a name that is not an email address");
            }
        }
    }
}
