/*
 * Holds the result of each page check; any of them may be null.
 */
namespace PriraTor.Images;

public class ThresholdAnalyserResults
{
    public ThresholdTesterResult? BlankPageResult { get; set; }

    public ThresholdTesterResult? SeparatorPageResult { get; set; }

    public ThresholdTesterResult? FullPageResult { get; set; }
}
