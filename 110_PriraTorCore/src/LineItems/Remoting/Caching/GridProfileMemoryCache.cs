/*
 * Cache entry for one profile: its id, a fixed expiry time, and its own input and output document
 * caches, both created together with the entry.
 */
namespace PriraTor.Core.LineItems.Remoting.Caching;

public class GridProfileMemoryCache
{
    public GridProfileMemoryCache(Guid profile_uid, DateTimeOffset expiry)
    {
        this.ProfileUid = profile_uid;
        this.Expiry = expiry;
    }

    public Guid ProfileUid { get; }

    public DateTimeOffset Expiry { get; }

    public GridInputDocumentsMemoryCache InputDocuments { get; } = new();

    public GridOutputDocumentsMemoryCache OutputDocuments { get; } = new();
}
