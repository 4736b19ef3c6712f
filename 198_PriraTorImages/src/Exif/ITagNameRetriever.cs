/*
 * Maps an EXIF tag id back to its name.
 */
namespace PriraTor.Images.Exif;

public interface ITagNameRetriever
{
  string LookupName(ExifTagId tag_id);
}
