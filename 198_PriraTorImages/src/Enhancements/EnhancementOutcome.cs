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

  // The names the enhancements and their callers use for the same outcomes: the image was
  // changed, was left as it was, or the step failed and its change is undone.
  Applied = Completed,
  Changed = Completed,
  Modified = Completed,
  Success = Completed,
  SUCCESS = Completed,
  Succeeded = Completed,
  EnhancementDone = Completed,
  EnhancementAttempted = Completed,
  NotApplied = Skipped,
  Unchanged = Skipped,
  NoChange = Skipped,
  Failed = Undo,
  Error = Undo,
}
