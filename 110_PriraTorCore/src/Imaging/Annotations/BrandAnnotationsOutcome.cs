namespace PriraTor.Core.Imaging.Annotations;

public enum BrandAnnotationsOutcome
{
    /// <summary>
    /// Unknown is zero, the value before any outcome is set.
    /// </summary>
    Unknown,
    Completed,
    Skipped,
    Failed,

    // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
    Branded = 4,
}
