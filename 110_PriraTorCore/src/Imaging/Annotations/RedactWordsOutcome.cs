namespace PriraTor.Core.Imaging.Annotations;

public enum RedactWordsOutcome
{
    /// <summary>
    /// Unknown is zero, the value before any outcome is set.
    /// </summary>
    Unknown,
    Ignored,
    Completed,
    Failed
}
