namespace PriraTor.Images.Exif
{
    /// <summary>
    /// Immutable description of a known tag.
    /// </summary>
    public class ExifTagInfo
    {
        public ExifTagInfo(ExifTagId tag_id, string tag_name, string tag_description, ExifTagDataType tag_type)
        {
            Id = tag_id;
            Name = tag_name;
            Description = tag_description;
            TagType = tag_type;
        }

        public ExifTagId Id { get; }

        public string Name { get; }

        public string Description { get; }

        public ExifTagDataType TagType { get; }
    }
}
