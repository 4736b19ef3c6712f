/*
 * Tag levels keyed by level number; GetOrCreate adds an empty level when that number is absent,
 * then returns it.
 */
namespace PriraTor.Images.Exif;

public class TagLevels : Dictionary<int, TagLevel>
{

  public TagLevel GetOrCreate(int level)
  {
    if (ContainsKey(level) == false)
      Add(level, new TagLevel());

    return this[level];
  }
}
