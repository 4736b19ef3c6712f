/*
 * Keeps an ordered list of route uids and resolves each to its configuration through the
 * repository on every access; the first uid is the primary route.
 */
using PriraTor.Configuration.Models;

namespace PriraTor.Routing;

public class RouteChain : IReadOnlyList<RouteConfiguration>
{
    private readonly PrimaryConfigurationCollection<RouteConfiguration> _repository;
    private readonly List<RouteUid> _chain = [];

    public RouteChain(PrimaryConfigurationCollection<RouteConfiguration> repository, IReadOnlyList<RouteUid>? chain = null)
    {
        _repository = repository;
        // Copies the passed uids, so the caller's list stays independent; null yields an empty
        // chain.
        _chain = chain?.ToList() ?? [];
    }

    public void Add(RouteConfiguration route) => _chain.Add(route.Meta.Uid);
    public RouteConfiguration this[int index] => _repository.ItemByUid(_chain[index]);
    public int Count => _chain.Count;
    /// <summary>
    /// Null, not an exception, when the chain is empty.
    /// </summary>
    public RouteConfiguration? PrimaryRoute => _chain.Any()? _repository.ItemByUid(_chain[0]) : null;

    public bool ContainsUid(RouteUid uid) => _chain.Contains(uid);
    public IReadOnlyList<RouteUid> RouteUids => _chain.AsReadOnly();

    public IEnumerator<RouteConfiguration> GetEnumerator()
    {
        // Iterates a copy, so Add during enumeration does not break the loop.
        var chain = _chain.ToArray();
        foreach (var route_uid in chain) yield return _repository.ItemByUid(route_uid);
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
}
