namespace PriraTor.Pdf
{
    /// <summary>Enumerates the different colour modes for non-text elements when rendering to PDF.</summary>
    public enum PdfColourTypes
    {
        /// <summary>All pixels are either black or white like a fax.</summary>
        Bitonal,
        /// <summary>Pixels are shades of gray.</summary>
        Grayscale,
        /// <summary>Pixels are colours of the RGB type.</summary>
        Colour,
        // Names Core (110) uses; new members.
        Greyscale = Grayscale,
    }
}
