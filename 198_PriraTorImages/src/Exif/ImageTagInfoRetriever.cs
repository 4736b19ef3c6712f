/*
 * Resolves Exif tag details from the shared KnownExifTags instance, either by id or by name.
 */
namespace PriraTor.Images.Exif
{
    public class ImageTagInfoRetriever : ITagInfoRetriever
    {
        public ExifTagInfo LookupInfo(ExifTagId tag_id)
        {
            return KnownExifTags.Instance.TagByIdOrNull(tag_id);
        }
    }

    public class ImageTagIdRetriever : ITagIdRetriever
    {
        public ExifTagId LookupId(string name)
        {
            // An unknown name, whether it yields null or throws, maps to ExifTagId.Unknown, so
            // callers never see an exception.
            try
            {
                var tag = KnownExifTags.Instance.TagByName(name);

                return tag?.Id ?? ExifTagId.Unknown;
            }
            catch
            {
                return ExifTagId.Unknown;
            }
        }
    }
}
