namespace PriraTor.Core.Imaging.Annotations;

public enum RedactWordsOutcome
{
    /// <summary>
    /// Unknown is zero, the value before any outcome is set.
    /// </summary>
    Unknown,
    Ignored,
    Completed,
    Failed,

    // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
    Changed = 4,
    Succeeded = Completed,
}
