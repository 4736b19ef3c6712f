/*
 * Integer thresholds for line removal; every field defaults to zero when left unset.
 */
namespace PriraTor.Images.Enhancements;

public struct ImageLineRemovalOptions
{
  public int CharacterRepairSize;
  public int MaximumGap;
  public int MaximumThickness;
  public int MinimumHorizontalLength;
  public int MinimumVerticalLength;
  public int MinimumAspectRatio;
}
