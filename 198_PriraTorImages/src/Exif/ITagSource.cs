/*
 * Supplies a sequence of image tags.
 */
namespace PriraTor.Images.Exif;

public interface ITagSource
{
  IEnumerable<ImageTag> RetrieveTags();
}
