/*
 * Writes one tag, using a validator that supplies the id, the type and the new value.
 */
namespace PriraTor.Images.Exif;

public interface ITagWriter
{
  void UpdateTag(ITagValueUpdateValidator<string> _validator);
}
