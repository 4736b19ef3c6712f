/*
 * Maps a tag name to its EXIF tag id.
 */
namespace PriraTor.Images.Exif;

public interface ITagIdRetriever
{
  ExifTagId LookupId(string name);
}
