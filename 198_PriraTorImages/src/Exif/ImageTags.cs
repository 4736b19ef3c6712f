namespace PriraTor.Images.Exif;

/// <summary>
/// The tags read from an image, kept by IFD level and tag number. A level of -1 asks for the tag
/// at whichever level holds it, the lowest level first.
/// </summary>
public class ImageTags
{
  public TagLevels Levels { get; } = new TagLevels();

  /// <summary>
  /// Adds every tag the source gives; a tag read twice at one level keeps the last value.
  /// </summary>
  public void Populate(ITagSource source)
  {
    foreach (var tag in source.RetrieveTags())
    {
      Levels.GetOrCreate(tag.Level).Tags[(int)tag.TagId] = tag;
    }
  }

  public bool TagExists(int tag_number, int level)
  {
    return GetTag(tag_number, level) != null;
  }

  /// <summary>
  /// Returns null when no level asked for holds the tag.
  /// </summary>
  public ImageTag GetTag(int tag_number, int level)
  {
    var levels = level == -1 ? Levels.OrderBy(l => l.Key).Select(l => l.Value) : Levels.Where(l => l.Key == level).Select(l => l.Value);
    foreach (var tag_level in levels)
    {
      if (tag_level.Tags.TryGetValue(tag_number, out var tag))
        return tag;
    }
    return null;
  }
}
