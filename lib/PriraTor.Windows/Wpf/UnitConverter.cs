/*
 * Converts lengths for WPF layout: inches and device-independent units scale by a fixed 96 per
 * inch, while pixel conversions multiply by the visual's current DPI scale and round to whole
 * pixels.
 */
using System.Windows;
using System.Windows.Media;

namespace PriraTor.Windows.Wpf;

/// <summary>Converts between device-independent units (1/96 inch), inches and device pixels (whole pixels) for a visual.</summary>
public static class UnitConverter
{
    private const double DipsPerInch = 96.0;

    public static double ConvertDipsToInches(Visual visual, double dips) => dips / DipsPerInch;

    public static double ConvertInchesToDips(Visual visual, double inches) => inches * DipsPerInch;

    /// <summary>
    /// At 150% scaling DpiScaleX is 1.5, so 10 dips give 15 pixels; Math.Round rounds halves to
    /// even, so 2.5 becomes 2.
    /// </summary>
    public static int ConvertDipsToPixelsX(Visual visual, double dips) => (int)Math.Round(dips * VisualTreeHelper.GetDpi(visual).DpiScaleX);

    public static int ConvertDipsToPixelsY(Visual visual, double dips) => (int)Math.Round(dips * VisualTreeHelper.GetDpi(visual).DpiScaleY);
}
