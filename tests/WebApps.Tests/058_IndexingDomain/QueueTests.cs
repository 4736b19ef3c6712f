/*
 * Drives the Queue aggregate: a new queue is Open, Suspend and Resume toggle it, and Close and
 * Reopen close and reopen it. Every change is refused from the wrong state, and an empty name is
 * refused at creation. Replaying the raised events restores name and state.
 */
using PriraTor.WebApps.Indexing.Domain.Queue;

namespace WebApps.Tests.IndexingDomain;

/// <summary>
/// The indexing queue aggregate: a new queue is open; it is suspended and resumed, closed and
/// reopened, and each change is refused from the wrong state.
/// </summary>
public class QueueTests
{
    [Fact]
    public void A_queue_is_suspended_resumed_closed_and_reopened()
    {
        var queue = Queue.Create(Guid.NewGuid(), "Invoices");
        Assert.True(queue.IsOpen());
        Assert.NotEqual(Guid.Empty, queue.Id);

        queue.Suspend();
        Assert.Equal(State.Suspended, queue.State);
        Assert.False(queue.IsOpen());
        queue.Resume();
        Assert.Equal(State.Open, queue.State);

        queue.Close();
        Assert.Equal(State.Closed, queue.State);
        queue.Reopen();
        Assert.True(queue.IsOpen());

        var replayed = new Queue();
        // The name and the final state come back from the events alone.
        replayed.LoadFromHistory(queue.GetChanges());
        Assert.Equal(("Invoices", State.Open), (replayed.Name, replayed.State));
    }

    [Fact]
    public void Changes_from_the_wrong_state_and_unnamed_queues_are_refused()
    {
        // An empty name is refused with ArgumentException.
        Assert.Throws<ArgumentException>(() => Queue.Create(Guid.NewGuid(), ""));

        var queue = Queue.Create(Guid.NewGuid(), "Invoices");
        Assert.Throws<InvalidOperationException>(() => queue.Reopen());
        Assert.Throws<InvalidOperationException>(() => queue.Resume());

        queue.Close();
        Assert.Throws<InvalidOperationException>(() => queue.Close());
        Assert.Throws<InvalidOperationException>(() => queue.Suspend());
        // Only Created and Closed were raised; the four refused calls added nothing.
        Assert.Equal(2, queue.GetChanges().Count());
    }
}
