/*
 * Exposes a rotation angle, for both single results and combined queries.
 */
namespace PriraTor.Images.Enhancements;

public interface IRotationQuery
{
  double RotationAngle { get; }
}
