/*
 * An enhancement result that also carries a rotation angle, so RotationFromEnhancementResultsQuery
 * can add it into a running total.
 */
namespace PriraTor.Images.Enhancements;

public class RotationEnhancementResult : IEnhancementResult, IRotationQuery
{
  public RotationEnhancementResult(EnhancementOutcome outcome, string enhancement_name, double rotation_angle)
  {
    Outcome = outcome;
    EnhancementName = enhancement_name;
    RotationAngle = rotation_angle;
  }

  public EnhancementOutcome Outcome { get; set; }
  public string EnhancementName { get; set; }
  public double RotationAngle { get; set; }
}
