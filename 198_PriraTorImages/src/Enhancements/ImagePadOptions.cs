/*
 * Padding for each edge, in left, top, right, bottom order; unset edges stay zero.
 */
namespace PriraTor.Images.Enhancements;

public struct ImagePadOptions
{
  public int Left;
  public int Top;
  public int Right;
  public int Bottom;
}
