/*
 * Volatile holder letting threads swap and read the current route uid chain.
 */
namespace PriraTor.Routing;

public class RouteChainManager(IReadOnlyList<RouteUid> chain)
{
    private volatile IReadOnlyList<RouteUid> _current = chain;
    public IReadOnlyList<RouteUid> Current { get => _current; set => _current = value; }
}
