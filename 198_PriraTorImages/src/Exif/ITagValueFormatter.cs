/*
 * Turns a tag's raw string values into one formatted string, using the tag's id and data type.
 */
namespace PriraTor.Images.Exif;

public interface ITagValueFormatter
{
  string FormatValue(ExifTagId tag_id, ExifTagDataType tag_type, string[] tag_values);
}
