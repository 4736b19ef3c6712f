namespace PriraTor.Pdf;

/// <summary>
/// A page or area size in PDF points; the parameterless constructor leaves both dimensions at zero
/// until set.
/// </summary>
public record PdfSize
{
    /// <summary>
    /// Creates a new instance of PdfSize, with no width and no height.
    /// To modify the default initial values, set the `Width` and `Height` properties directly.
    /// </summary>
    public PdfSize()
    {
    }

    /// <summary>
    /// Creates a new instance of PdfSize, with the given width and height.
    /// To subsequently modify either dimension, set the `Width` and `Height` properties directly.
    /// </summary>
    public PdfSize(double width, double height)
    {
        // Values are stored as given with no range check, so negative or zero sizes pass through
        // unchanged.
        Width = width;
        Height = height;
    }

    /// <summary>
    /// The width in PDF points as described in `PDF 32000-1:2008, section 4.3.2 "Device-Independent Coordinates"`:
    /// "default user space units, approximately equal to 1 ⁄72 inch, roughly the size of a printer's point"
    /// </summary>
    public double Width { get; init; } = default;

    /// <summary>
    /// The height in PDF points as described in `PDF 32000-1:2008, section 4.3.2 "Device-Independent Coordinates"`:
    /// "default user space units, approximately equal to 1 ⁄72 inch, roughly the size of a printer's point"
    /// </summary>
    public double Height { get; init; } = default;
}
