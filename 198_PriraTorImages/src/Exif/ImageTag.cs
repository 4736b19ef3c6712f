/*
 * Pairs a tag id and level, fixed at construction, with a data type and raw string values that are
 * assigned later.
 */
namespace PriraTor.Images.Exif
{
    public class ImageTag
    {
        public ImageTag(ExifTagId tag_id, int level)
        {
            TagId = tag_id;
            Level = level;
        }

        public ExifTagId TagId { get; }

        public ExifTagDataType TagType { get; set; }

        public int Level { get; }

        public string[] RawData { get; set; }
    }
}
