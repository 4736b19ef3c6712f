/*
 * Result of a queue action: a success flag and optional response text.
 */
namespace PriraTor.WebApps.Administration.API.Models.Management.Indexing.Queues;

public class ActionQueueResponse
{
    public bool Success { get; set; }

    public string? Response { get; set; }
}
