/*
 * Combines several tag sources into one, and yields each source's tags in list order.
 */
namespace PriraTor.Images.Exif;

public class TagSourceCollection : ITagSource
{
  private readonly IReadOnlyList<ITagSource> _sources;

  public TagSourceCollection(IReadOnlyList<ITagSource> sources)
  {
    // A null list fails here, at construction, instead of later during enumeration.
    _sources = sources ?? throw new ArgumentNullException(nameof(sources));
  }

  public TagSourceCollection(params ITagSource[] sources) : this((IReadOnlyList<ITagSource>)sources)
  {
  }

  /// <summary>
  /// This is deferred: the sources are queried only when the result is enumerated, and again on
  /// each enumeration.
  /// </summary>
  public IEnumerable<ImageTag> RetrieveTags()
  {
    return _sources.SelectMany(s => s.RetrieveTags());
  }
}
