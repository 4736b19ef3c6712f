/*
 * Immutable description of a known Exif tag: its id, name, description and data type, all set once
 * by the constructor.
 */
namespace PriraTor.Images.Exif
{
    public class ExifTagInfo
    {
        public ExifTagInfo(ExifTagId tag_id, string name, string description, ExifTagDataType dataType)
        {
            Id = tag_id;
            Name = name;
            Description = description;
            TagType = dataType;
        }

        public ExifTagId Id { get; }

        public string Name { get; }

        public string Description { get; }

        public ExifTagDataType TagType { get; }
    }
}
