/*
 * Describes a tag change: the target id, the data type, the new value, and whether an existing
 * value needs replacing.
 */
namespace PriraTor.Images.Exif;

public interface ITagValueUpdateValidator<T>
{
  bool NeedsUpdating(T existing_value);

  T NewValue { get; }
  ExifTagId TagId { get; }
  ExifTagDataType TagDataType { get; }
}
