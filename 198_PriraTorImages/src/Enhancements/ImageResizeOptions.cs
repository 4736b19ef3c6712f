/*
 * A target pixel size, plus resolution values that go with the UpdateResolution flag.
 */
namespace PriraTor.Images.Enhancements;

public struct ImageResizeOptions
{
  public int ImageWidth;
  public int ImageHeight;
  public bool UpdateResolution;
  public int ResolutionX;
  public int ResolutionY;
}
