/*
 * Speckle width and height for despeckling; unset fields stay zero.
 */
namespace PriraTor.Images.Enhancements;

public struct ImageDespeckleOptions
{
  public int SpeckleWidth;
  public int SpeckleHeight;
}
