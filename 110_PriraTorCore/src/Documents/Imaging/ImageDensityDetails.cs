using System.Drawing;
using PriraTor.Core.Documents.Contexts;

namespace PriraTor.Core.Documents.Imaging;

/// <summary>
/// Capture details that helps track what processing JobsKeyValues has been performed for each document or page.
/// Used to determine if the zone white percentage processing needs to be performed again, or simply skipped
/// as this information has already been captured.
/// </summary>
public class ImageDensityDetails()
{
    /// <inheritdoc cref="ImageDensityResult"/>
    public ImageDensityResult? BlankPageTestResult { get; set; }

    /// <inheritdoc cref="ImageDensityResult"/>
    public ImageDensityResult? SeparatorPageTestResult { get; set; }

    /// <inheritdoc cref="ImageDensityResult"/>
    public ImageDensityResult? FullPageTestResult { get; set; }

    /// <summary>
    /// Determines if the page density test result details are different to the configuration values.
    /// This helps determine if the white pixel now density processing needs to be performed again.
    /// </summary>
    public bool PageDensityTestRequired(
        bool deleting_blank_pages, decimal blank_page_horizontal_area_percent, decimal blank_page_vertical_area_percent, double blank_page_min_white_percent,
        bool locating_colour_separators, decimal separator_page_area_percent, double separator_page_white_limit)
    {
        if (deleting_blank_pages)
        {
            if (BlankPageTestResult is null) 
                return true;
            // Decimal and double values are compared exactly, so any change in the configured
            // value forces a rerun.
            if (BlankPageTestResult.PageSearchAreaPercentHorizontal != blank_page_horizontal_area_percent
                || BlankPageTestResult.PageSearchAreaPercentVertical != blank_page_vertical_area_percent
                || BlankPageTestResult.ThresholdLimit != blank_page_min_white_percent)
                return true;
        }

        if (locating_colour_separators)
        {
            if (SeparatorPageTestResult is null) 
                return true;
            // The separator test uses one area percent for both directions, so both stored values
            // must equal it.
            if (SeparatorPageTestResult.PageSearchAreaPercentHorizontal != separator_page_area_percent
                || SeparatorPageTestResult.PageSearchAreaPercentVertical != separator_page_area_percent
                || SeparatorPageTestResult.ThresholdLimit != separator_page_white_limit)
                return true;
        }

        return false;
    }
}

/// <summary>
/// Parameters and pixel counts of one density test, stored so the test can be skipped when the
/// settings have not changed.
/// </summary>
public class ImageDensityResult
{

    /// <summary>
    /// The percentage of the page to check from left (and from the right aligned with the left).
    /// </summary>
    public decimal PageSearchAreaPercentHorizontal { init; get; }

    /// <summary>
    /// The percentage of the page to check from top (and from the bottom aligned with the top edge).
    /// </summary>
    public decimal PageSearchAreaPercentVertical { init; get; }

    /// <inheritdoc cref="Rectangle"/>
    public required Rectangle[] UnsearchedZones { init; get; }
    
    /// <summary>
    /// The number of pixels seen to be white in the areas searched.
    /// </summary>
    public long WhitePixels { init; get; }

    /// <summary>
    /// The number of pixels seen to be black in the areas searched.
    /// </summary>
    public long BlackPixels { init; get; }

    public long SearchAreaTotalPixels { init; get; }

    /// <summary>
    /// The page white pixel percentage limit configured (eg. pages that are more white than this will be deleted, pages that are more black
    /// than inverse of this value (100-ThresholdLimit) are considered to be separator pages).
    /// </summary>
    public double ThresholdLimit { init; get; }

    /// <summary>
    /// Is true when the measured white pixel percentage is within the configured threshold limit.
    /// </summary>
    public bool WithinThreshold { init; get; }
}
