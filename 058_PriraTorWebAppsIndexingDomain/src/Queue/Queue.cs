/*
 * Event-sourced queue aggregate: each public operation checks State, throws
 * InvalidOperationException when the change is not allowed, and otherwise applies an event whose
 * registered handler updates the state. Create validates the name and applies Created with a fresh
 * Guid, whose handler sets the id, type, name and an Opened state. Allowed moves are Opened to
 * Suspended and back, Opened or Suspended to Closed, and Closed back to Opened.
 */
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Indexing.Domain.Queue.Events;

namespace PriraTor.WebApps.Indexing.Domain.Queue;

public class Queue : AggregateRoot<IDomainEvent>
{
    public string Name { get; private set; }

    public static Queue Create(Guid queueType, string name)
    {
        return new Queue(queueType, name);
    }

    /// <summary>
    /// Chains to the parameterless constructor first so the handlers are registered before Created
    /// is applied; a null or empty name throws ArgumentException with no message.
    /// </summary>
    private Queue(Guid queueType, string name)
        : this()
    {
        if (string.IsNullOrEmpty(name))
        {
            throw new ArgumentException();
        }

        Apply(new Created(Guid.NewGuid(), queueType, name));
    }

    /// <summary>
    /// Starts with an empty id, zero versions and no name, then registers the event handlers.
    /// </summary>
    public Queue() : base(null)
    {
        Id = Guid.Empty;
        Version = 0;
        EventVersion = 0;

        Name = null;

        registerEvents();
    }

    private void registerEvents()
    {
        Handle<Created>(onQueueCreated);
        Handle<Closed>(onClosed);
        Handle<Reopened>(onReopened);
        Handle<Suspended>(onSuspended);
        Handle<Resumed>(onResumed);
    }

    private void onClosed(Closed obj)
    {
        State = State.Closed;
    }

    private void onReopened(Reopened obj)
    {
        State = State.Opened;
    }

    private void onSuspended(Suspended obj)
    {
        State = State.Suspended;
    }

    private void onResumed(Resumed obj)
    {
        State = State.Opened;
    }
    public State State { get; set; }

    private void onQueueCreated(Created created)
    {
        QueueType = created.QueueType;
        Id = created.QueueId;
        Name = created.Name;
        State = State.Opened;
    }

    public Guid QueueType { get; private set; }

    /// <summary>
    /// Closing is refused only when the queue is already closed, so a suspended queue can be closed
    /// directly.
    /// </summary>
    public void Close()
    {
        if (State == State.Closed) throw new InvalidOperationException("Queue has already been closed");
        Apply(new Closed());
    }
    public void Reopen()
    {
        if (State != State.Closed) throw new InvalidOperationException("Queue is already opened");

        Apply(new Reopened());
    }

    public void Suspend()
    {
        if (State != State.Opened) throw new InvalidOperationException("Can only suspend a queue when it is open");

        Apply(new Suspended());
    }

    public void Resume()
    {
        if (State != State.Suspended) throw new InvalidOperationException("Can only resume a queue when it is suspended");

        Apply(new Resumed());
    }

    public bool IsOpen()
    {
        return State == State.Opened;
    }
}
