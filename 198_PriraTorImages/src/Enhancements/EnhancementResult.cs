/*
 * Records which enhancement ran and what its outcome was; both values stay settable after
 * construction.
 */
namespace PriraTor.Images.Enhancements;

public class EnhancementResult : IEnhancementResult
{
  public EnhancementResult(EnhancementOutcome outcome, string enhancement_name)
  {
    Outcome = outcome;
    EnhancementName = enhancement_name;
  }

  public EnhancementOutcome Outcome { get; set; }
  public string EnhancementName { get; set; }
}
