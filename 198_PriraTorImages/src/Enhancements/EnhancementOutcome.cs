namespace PriraTor.Images.Enhancements;

/// <summary>
/// Unknown is the default value of a new outcome.
/// </summary>
public enum EnhancementOutcome
{
  Unknown,
  Completed,
  Skipped,
  Undo,
}
