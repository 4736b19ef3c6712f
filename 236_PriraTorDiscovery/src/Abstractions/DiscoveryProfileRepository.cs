/*
 * Keeps discovery profiles in memory. A caller-supplied list holds their order, and a dictionary
 * built from it gives lookup by Uid. Add, Delete, Update and Clear change both stores together so
 * they stay in step. Saving and refreshing complete at once without doing any work, and
 * enumeration walks the list in its current order.
 */
using PriraTor.Configuration.Models;


namespace PriraTor.Discovery.Abstractions;

public class DiscoveryProfileRepository : IDiscoveryProfileRepository
{
    private readonly IList<DiscoveryProfileConfiguration> _collection;
    private readonly Dictionary<Guid, DiscoveryProfileConfiguration> _profileUidMap;

    public DiscoveryProfileRepository(IList<DiscoveryProfileConfiguration> collection)
    {
        _collection = collection;

        // ToDictionary throws if two profiles in the supplied list share a Uid, so the repository
        // cannot start with duplicates.
        _profileUidMap = collection.ToDictionary(
            p => p.Uid,
            p => p
        );
    }

    public void Add(DiscoveryProfileConfiguration profile)
    {
        // The map is written first, so a duplicate Uid throws before the list is touched.
        _profileUidMap.Add(profile.Uid, profile);
        _collection.Add(profile);
    }
    
    public void Clear()
    {
        _collection.Clear();
        _profileUidMap.Clear();
    }

    public bool ContainsUid(Guid uid)
    {
        return _profileUidMap.ContainsKey(uid);
    }

    public DiscoveryProfileConfiguration? ItemByUid(Guid uid)
    {
        return _profileUidMap.TryGetValue(uid, out var item) ? item : null;
    }


    public DiscoveryProfileConfiguration? ItemByName(string name)
    {
        // This is a linear scan that returns the first profile in list order whose name matches
        // under current-culture, case-insensitive comparison.
        return _collection.FirstOrDefault(
            item => string.Equals(item.Name, name, StringComparison.CurrentCultureIgnoreCase)
        );
    }


    public void Delete(Guid uid)
    {
        // An unknown uid is silently ignored.
        if (_profileUidMap.TryGetValue(uid, out var item))
        {
            _profileUidMap.Remove(uid);
            _collection.Remove(item);
        }
    }

    /// <summary>
    /// Each known uid is moved to the next front slot in the given order, and unknown uids are
    /// skipped. For example, with the list [A,B,C] and ordered_uids [C,X,A], C goes to 0, X is
    /// skipped and A goes to 1, giving [C,A,B].
    /// </summary>
    public Task SaveChangesWithOrdering(IList<Guid> ordered_uids)
    {
        var index = 0;

        foreach (var uid in ordered_uids)
        {
            if (_profileUidMap.TryGetValue(uid, out var item))
            {
                _collection.Remove(item);
                _collection.Insert(index, item);

                ++index;
            }
        }

        return SaveChanges();
    }

    public void Update(DiscoveryProfileConfiguration profile)
    {
        if (!_profileUidMap.ContainsKey(profile.Uid))
        {
            // This throws before any change, so both stores stay as they were.
            throw new KeyNotFoundException($"Could not find discovery profile with uid '{profile.Uid}'");
        }

        // The clone replaces the old object in both the list and the index.
        var clone = profile.DeepClone();
        // The stored instance is overwritten in place, so the profile keeps its position in the
        // list.
        _collection[_collection.IndexOf(_profileUidMap[profile.Uid])] = clone;
        _profileUidMap[profile.Uid] = clone;
    }

    public Task SaveChanges()
    {
        return Task.CompletedTask;
    }

    public Task Refresh()
    {
        return Task.CompletedTask;
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return _collection.GetEnumerator();
    }

    public IEnumerator<DiscoveryProfileConfiguration> GetEnumerator()
    {
        return _collection.GetEnumerator();
    }
}
