namespace PriraTor.Connectors.Shared.Core.Cache;

/// <summary>
/// Time-based cache state. HasExpired also holds when nothing has been cached yet, so the first
/// read always fills the cache.
/// </summary>
public interface ICacheProvider
{
  /// <summary>
  /// Gets or sets the lifetime that the cached data is considered valid.
  /// </summary>
  public TimeSpan CacheLifetime
  {
    // Changing the lifetime changes what HasExpired reports for data already cached.
    get;
    set;
  }
  
  /// <summary>
  /// Invalidates the name cache so it is recreated again on the next GetNames method call.
  /// </summary>
  void Invalidate();

  /// <summary>
  /// Disposes of the underlying managed objects
  /// </summary>
  void Dispose();
  
  /// <summary>
  /// True if the name cache has expired (or has not been cached).
  /// </summary>
  bool HasExpired { get; }

  /// <summary>
  /// True if the name cache has been invalidated
  /// </summary>
  bool Invalidated { get; }
  
  /// <summary>
  /// Gets the DateTime that the cache was last updated using UTC
  /// </summary>
  DateTime? LastUpdated { get; }
}

public interface ICacheProvider<T> : ICacheProvider
{
  /// <summary>
  /// Gets or sets the readonly list of cached objects
  /// </summary>
  public IReadOnlyList<T> Items
  {
    // Setting Items fills the cache; readers should check HasExpired or Invalidated first.
    get;
    set;
  }
}
