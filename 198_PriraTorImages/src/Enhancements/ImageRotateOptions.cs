/*
 * Carries a single rotation angle, set through the constructor or the field.
 */
namespace PriraTor.Images.Enhancements;

public struct ImageRotateOptions
{
  public double RotationAngle;

  public ImageRotateOptions(double rotation_angle)
  {
    RotationAngle = rotation_angle;
  }
}
