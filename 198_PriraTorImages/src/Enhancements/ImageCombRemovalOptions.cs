/*
 * Integer settings for comb removal; any field left unset is zero.
 */
namespace PriraTor.Images.Enhancements;

public struct ImageCombRemovalOptions
{
  public int CombHeight;
  public int HorizontalLineThickness;
  public int VerticalLineThickness;
  public int CombSpacing;
}
