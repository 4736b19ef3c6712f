/*
 * Buffers outgoing messages for a unit of work and sends them through MassTransit on Commit. Both
 * Publish overloads only add to a pending queue, and Rollback empties it. Commit drains the queue
 * under the same semaphore and keeps just the IDomainEvent items. It then releases the semaphore
 * and publishes them. Anything published while Commit is sending stays pending until the next
 * Commit.
 */
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.Bus;
using MassTransit;
using Microsoft.Extensions.Logging;
using IUnitOfWork = PriraTor.WebApps.Common.Domain.IUnitOfWork;

namespace PriraTor.WebApps.Web.Bus;

public class TransitBus : PriraTor.WebApps.Common.Infrastructure.Bus.IBus, IUnitOfWork
{
    private readonly Queue<object> _pending;
    private readonly ILogger _logger;
    private readonly global::MassTransit.IBus _bus;
    /// <summary>
    /// A single-count semaphore guards _pending. Commit waits on it asynchronously, while the other
    /// methods block on it synchronously.
    /// </summary>
    private readonly SemaphoreSlim _mutex = new(1);

    public TransitBus(global::MassTransit.IBus bus, ILogger<TransitBus> logger)
    {
        _bus = bus;
        _logger = logger;
        _pending = new Queue<object>();
    }

    public async Task Commit(CancellationToken ct, Guid? correlationId, Guid? causationId)
    {
        var publish = new Queue<IDomainEvent>();
        await _mutex.WaitAsync();
        while (_pending.Any())
        {
            // Messages that are not domain events are still dequeued. They are dropped with only a
            // debug log entry, so they never reach the bus.
            if (_pending.Dequeue() is IDomainEvent domainEvent)
            {
                try
                {
                    publish.Enqueue(domainEvent);
                }
                catch (Exception e)
                {
                    _logger.LogError(e, "Error in processing event in the bus");
                    _logger.LogWarning("Continuing with other events optimistically...");
                }
            }
            else
            {
                _logger.LogDebug("Event added to bus is not a valid domain event. Skipping propogation in current context");
            }
        }
        // The semaphore is released before any bus call, so it is never held while awaiting the
        // network.
        _mutex.Release();

        while (publish.Any())
        {
           // Events go out in the order they were queued. Only correlationId is applied;
           // causationId is not used. Published as object, so each goes out as its own event type,
           // the type the listeners consume.
           await _bus.Publish((object)publish.Dequeue(), ctx => ctx.CorrelationId = correlationId);
        }
    }

    public void Rollback()
    {
        _mutex.Wait();
        _pending.Clear();
        _mutex.Release();
    }

    public void Publish(object message)
    {
        _mutex.Wait();
        _pending.Enqueue(message);
        _mutex.Release();
    }

    public void Publish(IEnumerable<object> messages)
    {
        _mutex.Wait();
        // The whole batch is enqueued under one hold of the semaphore, so a concurrent Commit sees
        // either all of it or none.
        foreach (var message in messages)
        {
            _pending.Enqueue(message);
        }
        _mutex.Release();
    }
}
