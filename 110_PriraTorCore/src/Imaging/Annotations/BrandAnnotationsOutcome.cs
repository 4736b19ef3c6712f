namespace PriraTor.Core.Imaging.Annotations;

public enum BrandAnnotationsOutcome
{
    /// <summary>
    /// Unknown is zero, the value before any outcome is set.
    /// </summary>
    Unknown,
    Completed,
    Skipped,
    Failed
}
