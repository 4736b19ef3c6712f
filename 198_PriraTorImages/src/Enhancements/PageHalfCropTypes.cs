/*
 * Names the half-page crop modes: white, black, top half or bottom half.
 */
namespace PriraTor.Images.Enhancements;

public enum PageHalfCropTypes
{
  HalfPageWhite,
  HalfPageBlack,
  TopHalf,
  BottomHalf
}
