/*
 * A single asynchronous, cancellable Bootstrap operation.
 */
namespace PriraTor.WebApps.Common.Infrastructure.EventStore;

public interface IEventBootstrapper
{
    Task Bootstrap(CancellationToken cancellationToken);
}
