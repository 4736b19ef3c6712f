/*
 * Parses a tag's string value into a date-time, or null.
 */
namespace PriraTor.Images.Exif;

public interface IDateTimeTagValueParser
{
  DateTime? Parse(string value);
}
