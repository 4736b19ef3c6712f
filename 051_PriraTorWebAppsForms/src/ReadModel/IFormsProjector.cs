/*
 * Projects domain events into the forms read model, one at a time or in batches with an optional
 * last event id. It also supports bootstrap, full replay and reading the last event id, which may
 * be null.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Forms.ReadModel;

public interface IFormsProjector
{
    Task Handle(IDomainEvent @event);

    Task Handle(IEnumerable<IDomainEvent> events, Guid? last = null);

    Task Bootstrap(CancellationToken cancellationToken);

    Task Replay(CancellationToken cancellationToken);
    
    Task<Guid?> LastEvent();
}
