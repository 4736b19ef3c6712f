/*
 * Runs domain events through the item-processing handler in a new child lifetime scope, as one
 * unit of work: begin it, then handle the events in order while recording each Id, then commit. A
 * single event is sent as a one-element batch.
 */
using Autofac;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Indexing.ProcessManagers.ProcessItemV2;

namespace PriraTor.WebApps.Indexing.Infrastructure.ProcessManagers;

public class ProcessItemV2ManagerReciever
{
    private readonly ILifetimeScope _scope;

    public ProcessItemV2ManagerReciever(ILifetimeScope scope) {
        _scope = scope;
    }

    public async Task Receive(IDomainEvent e) {
        await Receive(new[] { e });
    }

    public async Task Receive(IEnumerable<IDomainEvent> events) {

        // Disposed when the method returns, which releases everything resolved from it.
        using var scope =_scope.BeginLifetimeScope("PriraTor.WebApps.Indexing.ProcessManager");

        var uow = scope.Resolve<IIndexingManagerUnitOfWork>();
        await uow.Begin();

        var handler = scope.Resolve<ProcessItemV2ManagerHandler>();


        foreach (var e in events) {
            await handler.Handle(e);
            // Set only after Handle returns for that event.
            uow.SetLastHandled(e.Id);
        }

        // Not reached if any Handle throws.
        await uow.Commit(true);
    }
}
