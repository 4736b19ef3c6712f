// ReSharper disable InconsistentNaming

using System.Drawing;

namespace PriraTor.WebApps.Pdf.Filters;

/// <summary>
///     All the configurable options for Delete Blank Pages
/// </summary>
public sealed class DeleteBlankPageOptions
{
    /// <summary>
    ///     Set to True if you want a greater chance to delete every blank colour page
    /// </summary>
    public bool ImproveColouredPageDetection { get; set; }

    /// <summary>
    ///     Percentage of the page that will be checked. 100 means the whole page.
    /// </summary>
    public SizeF SearchAreaPercent { get; set; } = new(97.0f, 97.0f);

    /// <summary>
    ///     The percentage of white pixels that must be white for the page to be considered blank
    /// </summary>
    public decimal BlankPageWhitePercent { get; set; } = 99.9M;
}
