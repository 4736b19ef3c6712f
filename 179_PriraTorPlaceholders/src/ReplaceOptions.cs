namespace PriraTor.Placeholders;

/// <summary>
/// All flags default to false, which logs calculation failures as warnings and treats missing
/// operands as zero.
/// </summary>
public class ReplaceOptions
{
    /// <summary>
    /// Throw any exception when a calculation fails to evaluate
    /// </summary>
    public bool ThrowWhenCalculationFails { get; set; }

    /// <summary>
    /// If there is a missing placeholder value during a calculation, return empty/0 if false, else fail if true
    /// </summary>
    public bool FailCalculationsMissingValues { get; set; }

    /// <summary>
    /// Do not write to the error log on empty replacements (missing values etc.)
    /// </summary>
    public bool SuppressCalculationErrorLogMessages { get; set; }

    /// <summary>
    /// Do not write to the error log if the placeholder shouldn't be replaced in this context.
    /// The current intelligent placeholder processing means that this is noisy by design and off by default.
    /// </summary>
    public bool SuppressUnmatchedPlaceholderLogMessages { get; set; }
}
