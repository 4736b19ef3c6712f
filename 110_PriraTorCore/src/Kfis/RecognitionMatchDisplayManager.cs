/*
 * Shows a recognition match on the document view by switching to its page, padding the matched
 * rectangle and selecting it as the field's zone. The padded area is stored in the field state
 * before selection.
 */
using PriraTor.Core.Images;
using PriraTor.Images;
using PriraTor.Kfis.Contexts;
using PriraTor.Kfis.Models;
using PriraTor.Kfis.ViewManagers;
using Microsoft.Extensions.Logging;
using System;
using System.Drawing;

namespace PriraTor.Core.Kfis;

public sealed class RecognitionMatchDisplayManager {
    private readonly IKfiViewManager _viewManager;
    private readonly IDocumentSummary _documentSummary;
    private readonly ILogger _logger;

    public RecognitionMatchDisplayManager(IKfiViewManager view_manager, IDocumentSummary document_summary, ILogger logger) {
        _viewManager = view_manager;
        _documentSummary = document_summary;
        _logger = logger;
    }

    public void DisplayMatch(IKfiFieldContext field_context, Rectangle match_area, int page_number)
    {
        // The caller's page number is 1-based; the view and page list take 0-based indices.
        var page_index = page_number - 1;

        // The page is selected only when a different one is being viewed.
        if (_viewManager.ActiveDocument.ViewedPageIndex != page_index) {
            _viewManager.ActiveDocument.SelectPageByIndex(page_index);
        }

        var image_info = ImageInfoQuery.GetImageInfo(_documentSummary.Pages.PageAtIndex(page_index).PageReference, _logger);

        field_context.State.RecognitionSearchResultArea = ApplyNumberwangZonePadding(match_area, image_info);

        _logger.LogInformation("Selecting zone rectangle for recognition match");
        // The zone keeps the 1-based page number and the padded area just stored.
        _viewManager.FieldZoneSelected(field_context, new FieldZone {PageNumber = page_number, Area = field_context.State.RecognitionSearchResultArea.Value});
    }

    /// <summary>
    /// Grows the area by 17 left, 9 top, 15 right and 13 bottom pixels at 200 DPI or below, scaled
    /// up with resolution above that. It is clamped to 1 and to the image size. Example at 300 DPI
    /// (scale 1.5): left 100 becomes 74.5, rounded away from zero to 75, and right 500 becomes
    /// 522.5, rounded to 523. A left of 10 at 150 DPI clamps to 1.
    /// </summary>
    private static Rectangle ApplyNumberwangZonePadding(Rectangle area, ImageInfo image_info) {

        //---------------------------------------------------------------------
        // Added this code because it makes the highlighted lines that the
        // Aussie program shows nicer.
        //---------------------------------------------------------------------

        double scaleX = Math.Max(1.0, image_info.ResolutionX / 200.0);
        double scaleY = Math.Max(1.0, image_info.ResolutionY / 200.0);

        return Rectangle.FromLTRB(Convert.ToInt32(Math.Round(Math.Max(1,                     area.Left - 17 * scaleX), MidpointRounding.AwayFromZero)),
                                  Convert.ToInt32(Math.Round(Math.Max(1,                     area.Top - 9 * scaleY), MidpointRounding.AwayFromZero)),
                                  Convert.ToInt32(Math.Round(Math.Min(image_info.ImageWidth, area.Right + 15 * scaleX), MidpointRounding.AwayFromZero)),
                                  Convert.ToInt32(Math.Round(Math.Min(image_info.ImageHeight, area.Bottom + 13 * scaleY), MidpointRounding.AwayFromZero)));

    }
}
