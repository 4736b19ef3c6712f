/*
 * Converts a field's pixel recognition zone into inches, using the resolution of the document page
 * image it lies on.
 */
using PriraTor.Core.Images;
using PriraTor.Core.Kfis.Contexts;
using PriraTor.Images;
using PriraTor.Integrations.Kfi.Contracts;
using PriraTor.Kfis.Contexts;
using Microsoft.Extensions.Logging;
using System.Drawing;

namespace PriraTor.Core.Kfis;

internal class RecognitionBoundsConvert {
    private readonly KfiContext _kfiContext;
    private readonly ILogger _logger;

    public RecognitionBoundsConvert(KfiContext kfi_context, ILogger logger) {
        _kfiContext = kfi_context;
        _logger = logger;
    }

    /// <summary>
    /// Returns null for an empty output zone; otherwise converts it using the field state's zone
    /// page number.
    /// </summary>
    public KfiZoneBounds ToInchesOrNull(IKfiFieldContext field_context) {

        var rect_in_pixels = KfiOutputUtil.GetFieldOutputZoneOrEmpty(field_context);

        if (rect_in_pixels.IsEmpty) {
            return null;
        }
        return ToInchesOrNull(field_context.State.ZonePageNumber, rect_in_pixels);
    }

    public KfiZoneBounds ToInchesOrNull(int page_number, Rectangle rect_in_pixels) {

        // Page numbers are 1-based and must not exceed the input page count, else the result is
        // null.
        if ((page_number <= 0) || page_number > _kfiContext.DocumentSummary.InputPageCount) {
            return null;
        }

        // PageAtIndex takes a 0-based index, hence page_number - 1.
        var image_info = ImageInfoQuery.GetImageInfo(_kfiContext.DocumentSummary.Pages.PageAtIndex(page_number - 1).PageReference, _logger);

        // Dividing pixels by DPI gives inches: X 300 at 300 DPI is 1.0 in, and width 150 is 0.5
        // in.
        var converted_rect = new RectangleF {
                                    X      = rect_in_pixels.X / (float)image_info.ResolutionX,
                                    Y      = rect_in_pixels.Y / (float)image_info.ResolutionY,
                                    Width  = rect_in_pixels.Width / (float)image_info.ResolutionX,
                                    Height = rect_in_pixels.Height / (float)image_info.ResolutionY,
                                };

        return KfiZoneBounds.FromDrawingRectangle(converted_rect);

    }
}
