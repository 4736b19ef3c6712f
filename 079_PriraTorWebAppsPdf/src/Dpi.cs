namespace PriraTor.WebApps.Pdf;

/// <summary>
/// Horizontal and vertical resolution are kept apart, so they can differ; record equality compares
/// both.
/// </summary>
internal record Dpi(double Horizontal, double Vertical);
