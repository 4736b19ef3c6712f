/*
 * Names the border-cropping modes an enhancement can be asked to use.
 */
namespace PriraTor.Images.Enhancements;

public enum CropBorderTypes
{
  AggressiveWhite,
  AggressiveBlack,
  HalfPageWhite,
  HalfPageBlack,
  AutoCrop,
  FixedAmount,
  /// <summary>
  /// An alias with the same underlying value as FixedAmount, so the two names compare equal.
  /// </summary>
  FixedValue = FixedAmount,
  AutoTrim,
  TrimTopEdge,
  CropTopHalf,
  CropBottomHalf
}
