/*
 * Dilation amount and direction; a default struct has zero amount and direction All.
 */
namespace PriraTor.Images.Enhancements;

public struct ImageDilateOptions
{
  public int Amount;
  public DilateDirection Direction;
}
