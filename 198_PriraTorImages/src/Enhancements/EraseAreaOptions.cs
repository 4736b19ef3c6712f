/*
 * Gives the rectangle to erase as four plain fields, which the constructor copies from a
 * System.Drawing Rectangle.
 */
using System.Drawing;

namespace PriraTor.Images.Enhancements;

public struct EraseAreaOptions
{
  public int Left;
  public int Top;
  public int Width;
  public int Height;

  /// <summary>
  /// Copies only position and size, so the right and bottom edges are Left+Width and Top+Height.
  /// </summary>
  public EraseAreaOptions(Rectangle area)
  {
    Left = area.Left;
    Top = area.Top;
    Width = area.Width;
    Height = area.Height;
  }
}
