using System.Drawing;
using PriraTor.Pdf.Text;

namespace PriraTor.Pdf;

/// <summary>
/// Describes text drawn over a page; Text and Font must be supplied, while every other property has
/// a usable default.
/// </summary>
public sealed record PdfWatermark
{
    /// <summary>
    /// Text to show
    /// </summary>
    public required string Text { get; init; }

    /// <summary>
    /// Font to use for the watermark text (Font.Size specified in points as per PDF standard)
    /// </summary>
    public required PdfFont Font { get; init; }

    /// <summary>
    /// The colour of the text
    /// </summary>
    public Color ForegroundColour { get; init; }

    /// <summary>
    /// The colour of the background. If null the background is not filled in leaving underlying colour to show
    /// through.
    /// </summary>
    public Color? BackgroundColour { get; init; }

    /// <summary>
    /// Opacity when drawing the watermark text. Range between 0.0 and 1.0 where 1.0 is fully opaque. Opacity is
    /// not applied to the background filled area (but opacity could be set to zero to prevent this area from
    /// being drawn).
    /// </summary>
    public double Opacity { get; init; } = 1;

    /// <summary>
    /// The horizontal alignment of the watermark in the page. Justified doesn't make sense here and will be
    /// ignored if specified.
    /// </summary>
    public PdfStringHorizontalAlignment HorizontalAlignment { get; init; }

    /// <summary>
    /// The vertical alignment of the watermark in the page. 
    /// </summary>
    public PdfStringVerticalAlignment VerticalAlignment { get; init; }

    /// <summary>
    /// The amount of rotation applied to the watermark. Specified in degrees. Note: the rotation is done
    /// around the center of the page. 
    /// </summary>
    public double Rotation { get; init; }
}
