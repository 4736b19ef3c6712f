/*
 * Erosion amount and direction; a default struct has zero amount and direction All.
 */
namespace PriraTor.Images.Enhancements;

public struct ImageErodeOptions
{
  public int Amount;
  public ErodeDirection Direction;
}
