/*
 * Looks up the info record for an EXIF tag id.
 */
namespace PriraTor.Images.Exif;

public interface ITagInfoRetriever
{
  ExifTagInfo LookupInfo(ExifTagId tag_id);
}
