/*
 * Targets the ASCII Software tag. An update is needed only when the existing value differs from
 * the new one, ignoring case.
 */
namespace PriraTor.Images.Exif;

public class SoftwareTagValueUpdateValidator : ITagValueUpdateValidator<string>
{
  public SoftwareTagValueUpdateValidator(string new_value)
  {
    NewValue = new_value;
  }

  public string NewValue { get; }
  public ExifTagId TagId => ExifTagId.Software;
  public ExifTagDataType TagDataType => ExifTagDataType.AsciiChar;

  /// <summary>
  /// For example, "Scanner" against "SCANNER" needs no update. A null existing value needs an
  /// update unless the new value is also null.
  /// </summary>
  public bool NeedsUpdating(string existing_value)
  {
    return string.Equals(existing_value, NewValue, StringComparison.InvariantCultureIgnoreCase) == false;
  }
}
