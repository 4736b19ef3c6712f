/*
 * A shear angle, with the pad colour stored as an int.
 */
namespace PriraTor.Images.Enhancements;

public struct ImageShearOptions
{
  public int PadColour;
  public double ShearAngle;
}
