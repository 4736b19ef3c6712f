/*
 * A read-only view of an enhancement's outcome and its name.
 */
namespace PriraTor.Images.Enhancements;

public interface IEnhancementResult
{
  EnhancementOutcome Outcome { get; }
  string EnhancementName { get; }
}
