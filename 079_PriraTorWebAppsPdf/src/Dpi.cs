/*
 * Holds a pair of horizontal and vertical resolution values.
 */
namespace PriraTor.WebApps.Imaging;

public record Dpi(double Horizontal, double Vertical);
