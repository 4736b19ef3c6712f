/*
 * Totals the rotation angles carried by a sequence of enhancement results, and counts any result
 * without an angle as zero.
 */
namespace PriraTor.Images.Enhancements;

public class RotationFromEnhancementResultsQuery : IRotationQuery
{
  private readonly IEnumerable<IEnhancementResult> _enhancementResults;

  public RotationFromEnhancementResultsQuery(IEnumerable<IEnhancementResult> enhancement_results)
  {
    _enhancementResults = enhancement_results ?? throw new ArgumentNullException(nameof(enhancement_results));
  }

  /// <summary>
  /// The total is computed again on each read. For example, 270 and 180 give 450, and 450 % 360 is
  /// 90. A total of -90 stays -90, because % keeps the sign.
  /// </summary>
  public double RotationAngle => _enhancementResults.Select(e => e is IRotationQuery rr ? rr.RotationAngle : 0).Sum() % 360;
}
