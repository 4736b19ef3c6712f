/*
 * Reads a date-time from tags; the nullable result allows for no value.
 */
namespace PriraTor.Images.Exif;

public interface IDateTimeTagReader
{
  DateTime? Query();
}
