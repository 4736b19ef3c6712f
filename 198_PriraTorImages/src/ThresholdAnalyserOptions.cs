/*
 * Groups the optional tester settings for the blank, separator and full page checks; each may be
 * null.
 */
namespace PriraTor.Images;

public class ThresholdAnalyserOptions
{
    public ThresholdTesterOptions? BlankPageOptions { get; set; }

    public ThresholdTesterOptions? SeparatorPageOptions { get; set; }

    public ThresholdTesterOptions? FullPageOptions { get; set; }

    public bool AnalyseEntireArea { get; set; }
}
