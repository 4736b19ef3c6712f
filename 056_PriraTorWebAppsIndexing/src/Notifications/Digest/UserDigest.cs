/*
 * Data holders for one user's digest: a UserDigest lists pages, and each page lists its queues
 * with counts filled in by the digest service.
 */
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Account;

namespace PriraTor.WebApps.Indexing.Notifications.Digest;

public class UserDigest
{
    public IProfile User { get; set; }
    public List<UserDigestPage> Pages { get; set; } = new List<UserDigestPage>();
    
    public UserDigest(IProfile user)
    {
        User = user;
    }

}

public class UserDigestPage
{
    public IIndexingPage Page { get; set; }

    /// <summary>
    /// Recomputed on every read as the sum of TotalItems, so queues added after construction are
    /// included.
    /// </summary>
    public long ItemCount => Queues.Sum(y => y.TotalItems);
    public List<UserDigestQueue> Queues { get; set; } = new List<UserDigestQueue>();

    public UserDigestPage(IIndexingPage page)
    {
        Page = page;
    }

}

public class UserDigestQueue
{
    public IQueueType QueueType { get; set; }
    public Guid QueueId { get; set; }
    public string QueueName { get; set; }

    public UserDigestQueue(IQueueType queueType, Guid queueId)
    {
        QueueType = queueType;
        QueueId = queueId;
    }
    public long TotalItems { get; set; }
    public long ItemsSinceLastEmail { get; set; }
    public long IndexedItemsSinceLastEmail { get; set; }
}
