namespace PriraTor.Pdf.Text;

/// <summary>
/// Chooses how recognised text is drawn; the image styles differ in bits per pixel, from 1 for
/// bitonal to 24 for colour.
/// </summary>
public enum PdfTextStyles
{
    /// <summary>Not text styled (should only be used when not rendering text styles, e.g. writing to PDF).</summary>
    None,
    /// <summary>Render text transparently (similar to searchable PDF images).</summary>
    Invisible,
    /// <summary>Render text as a 1-bit-per-pixel image (i.e. black/white monochrome).</summary>
    Bitonal,
    /// <summary>Render text as a 8-bits-per-pixel image (i.e. gray tone mid values are dithered to emulate light gray areas).</summary>
    Grayscale,
    /// <summary>Render text as a 24-bits-per-pixel RGB 3-channel image (i.e. colour).</summary>
    Colour
,
        GreyScale = Grayscale,
        Coloured = Colour,
}
