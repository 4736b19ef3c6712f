/*
 * Declares the contract for an enumerable store of discovery profiles: edits, lookup by identifier
 * or by name, and asynchronous saving, reordered saving and reloading.
 */
using PriraTor.Configuration.Models;


namespace PriraTor.Discovery.Abstractions;

public interface IDiscoveryProfileRepository : IEnumerable<DiscoveryProfileConfiguration>
{
    public void Add(DiscoveryProfileConfiguration profile);
    public bool ContainsUid(Guid uid);
    public DiscoveryProfileConfiguration? ItemByUid(Guid uid);
    public DiscoveryProfileConfiguration? ItemByName(string name);
    public void Update(DiscoveryProfileConfiguration profile);
    public void Delete(Guid uid);
    Task SaveChangesWithOrdering(IList<Guid> ordered_uids);
    Task SaveChanges();
    Task Refresh();
}
