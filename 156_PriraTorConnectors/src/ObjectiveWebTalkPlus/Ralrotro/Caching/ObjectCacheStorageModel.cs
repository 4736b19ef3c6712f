/*
 * Shape written to each cache file: the owning connection, the expiry time, and cached single
 * objects and result sets by key.
 */
namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro.Caching;

internal record ObjectCacheStorageModel<T>
{
    public required ConnectionInfoModel ConnectionInfo { get; init; }
    public required DateTimeOffset ExpirationTime { get; init; }
    public required Dictionary<string, T> Objects { get; set; }
    public required Dictionary<string, IReadOnlyList<T>> ResultSets { get; set; }
}
