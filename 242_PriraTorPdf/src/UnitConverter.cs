namespace PriraTor.Pdf;

/// <summary>
/// Converts between PDF points, inches and pixels, with 72 points to the inch unless a caller
/// overrides it.
/// </summary>
public static class UnitConverter
{
    public const int POINTS_PER_INCH = 72;

    // @points_per_inch: described in `PDF 32000-1:2008, section 4.3.2 "Device-Independent Coordinates"`:
    //    "default user space units, approximately equal to 1 ⁄72 inch, roughly the size of a printer's point"
    public static int PointsToPixels(double points, double resolution, double points_per_inch = POINTS_PER_INCH)
    {
        double inches = PointsToInches(points, points_per_inch);
        double pixels = inches * resolution;
        // The cast truncates toward zero, so 100 points at 200 DPI gives 277.77 and returns 277.
        return (int)pixels;
    }

    public static double PointsToInches(double points, double points_per_inch = POINTS_PER_INCH)
    {
        // prevent div-by-zero
        if (points_per_inch <= 0) {
            // A zero or negative divisor falls back to 72 instead of producing infinity or NaN.
            points_per_inch = POINTS_PER_INCH;
        }
        double inches = points / points_per_inch;
        return inches;
    }

    public static double InchesToPoints(double inches, double points_per_inch = POINTS_PER_INCH)
    {
        // prevent div-by-zero
        if (points_per_inch <= 0) {
            // Kept consistent with PointsToInches, though multiplying by zero would not fault.
            points_per_inch = POINTS_PER_INCH;
        }
        double points = inches * points_per_inch;
        return points;
    }

    public static double ConvertPixelsToPoints(int pixels, int resolution)
    {
        return InchesToPoints((double)pixels / resolution);
    }

    /// <summary>
    /// Maps an area of a page image (pixels, origin top left) to the page in PDF space (points,
    /// origin bottom left) of the given page rectangle.
    /// </summary>
    public static Aspose.Pdf.Rectangle ConvertPixelCoordinatesToPdfCoordinates(System.Drawing.Rectangle area, Aspose.Pdf.Rectangle page_rect, System.Drawing.Size resolution)
    {
        double llx = page_rect.LLX + ConvertPixelsToPoints(area.Left, resolution.Width);
        double urx = page_rect.LLX + ConvertPixelsToPoints(area.Right, resolution.Width);
        double ury = page_rect.URY - ConvertPixelsToPoints(area.Top, resolution.Height);
        double lly = page_rect.URY - ConvertPixelsToPoints(area.Bottom, resolution.Height);
        return new Aspose.Pdf.Rectangle(llx, lly, urx, ury);
    }

    public static Aspose.Pdf.Text.Position ConvertPixelCoordinatesToPdfCoordinates(System.Drawing.Point point, Aspose.Pdf.Rectangle page_rect, System.Drawing.Size resolution)
    {
        return new Aspose.Pdf.Text.Position(
            page_rect.LLX + ConvertPixelsToPoints(point.X, resolution.Width),
            page_rect.URY - ConvertPixelsToPoints(point.Y, resolution.Height));
    }
}
