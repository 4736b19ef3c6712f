/*
 * Custom date-time format strings. The quoted literals keep the separators fixed in every culture.
 * The Exif and RightFax formats put colons between the date parts, and the system formats use
 * slashes.
 */
namespace PriraTor.Images.Exif;

internal static class DateFormats
{
  public const string Utc = @"yyyy'-'MM'-'dd'T'HH':'mm':'ss'Z'";
  public const string RightFax = @"yyyy':'MM':'dd HH':'mm";
  public const string Exif = @"yyyy':'MM':'dd HH':'mm':'ss";

  public const string SystemDate = @"yyyy'/'MM'/'dd";
  public const string SystemTime = @"HH':'mm':'ss";
  public const string SystemDateTime = @"yyyy'/'MM'/'dd HH':'mm':'ss";
}
