/*
 * Converts pixel counts to PDF points through inches, as pixels / resolution × 72; for example,
 * 600 pixels at 300 dpi become 144 points.
 */
namespace PriraTor.WebApps.Pdf;

public class UnitConverter
{
    public const int PointsPerInch = 72;

    private static double convertPixelsToInches(int pixels, double resolution)
    {
        return pixels / resolution;
    }

    /// <summary>
    /// The int resolution is passed on as a double, which avoids integer division.
    /// </summary>
    public static double ConvertPixelsToPoints(int pixels, int resolution)
    {
        return convertPixelsToInches(pixels, resolution) * PointsPerInch;
    }

    public static double ConvertPixelsToPoints(int pixels, double resolution)
    {
        return convertPixelsToInches(pixels, resolution) * PointsPerInch;
    }
}
