/*
 * Holds the fixed offset constant for GPS tag ids.
 */
namespace PriraTor.Images.Exif;

public static class GpsTagIdOffset
{
  public const int Value = 99000;
}
