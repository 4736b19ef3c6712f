namespace PriraTor.Images;

/// <summary>
/// Each result is null when its test was not configured or not run.
/// </summary>
public class ThresholdAnalyserResults
{
    public ThresholdTesterResult? BlankPageResult { get; init; }

    public ThresholdTesterResult? SeparatorPageResult { get; init; }

    public ThresholdTesterResult? FullPageResult { get; init; }
}
