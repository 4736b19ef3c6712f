/*
 * Holds an id, a type id and a name, with no behaviour.
 */
namespace PriraTor.WebApps.Indexing.Processing.Processing;

internal class QueueSummary
{
    public Guid Id { get; set; }

    public Guid TypeId { get; set; }

    public string Name { get; set; }
}
