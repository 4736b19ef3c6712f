/*
 * Reads the queue creator's private static semaphore by reflection and checks that a call made
 * with an already-cancelled token fails with a cancellation and leaves the semaphore at one free
 * permit.
 */
using System.Reflection;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Indexing.Services;

namespace WebApps.Indexing.Tests.Indexing;

/// <summary>
/// The queue creator's one gate, shared by its calls.
/// </summary>
public class QueueCreatorTests
{
    [Fact]
    public async Task A_call_cancelled_before_it_gets_the_gate_leaves_the_gate_with_one_permit()
    {
        var creator = new QueueCreator(null, NullLogger<QueueCreator>.Instance, null, null, null);
        var gate = (SemaphoreSlim)typeof(QueueCreator).GetField("Slim", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

        // The token is cancelled before the call is made.
        await Assert.ThrowsAnyAsync<OperationCanceledException>(() => creator.CreateQueueForType(new SharedQueueType { Name = "Invoices" }, "Inbox", new CancellationToken(true)));

        // A count of one means the call left no permit taken.
        Assert.Equal(1, gate.CurrentCount);
    }
}
