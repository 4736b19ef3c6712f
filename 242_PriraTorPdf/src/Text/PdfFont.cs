/*
 * Holds an immutable font description made of name, size and style flags.
 */
namespace PriraTor.Pdf.Text;

public sealed record PdfFont
{
    public required string Name { get; init; }

    public required double Size { get; init; }

    public bool Bold { get; init; }

    public bool Italic { get; init; }

    /// <summary>
    /// The with-expression copies every other property and leaves this instance unchanged.
    /// </summary>
    public PdfFont CloneWithUpdatedFamily(string font_family)
    {
        return this with { Name = font_family };
    }
}
