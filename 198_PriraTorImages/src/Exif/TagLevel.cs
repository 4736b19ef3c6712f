/*
 * Holds tags keyed by int. Tags never returns null, because a missing or null dictionary is
 * created when it is first read.
 */
namespace PriraTor.Images.Exif;

public class TagLevel
{
  private Dictionary<int, ImageTag> _tags;
  public Dictionary<int, ImageTag> Tags
  {
    get
    {
      return _tags ??= new Dictionary<int, ImageTag>();
    }
    set
    {
      _tags = value;
    }
  }
}
