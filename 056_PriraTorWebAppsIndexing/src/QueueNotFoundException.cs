/*
 * Exception that carries, as text, the id of a queue that was not found.
 */
namespace PriraTor.WebApps.Indexing;

public class QueueNotFoundException : Exception
{
    public string QueueId { get; }

    public QueueNotFoundException(string queueId)
    {
        QueueId = queueId;
    }

    /// <summary>
    /// A null id leaves QueueId null, and a non-null id is stored in hyphenated "D" format.
    /// </summary>
    public QueueNotFoundException(Guid? queueId)
    {
        if (queueId != null)
        {
            QueueId = queueId.Value.ToString("D");
        }
    }
}
