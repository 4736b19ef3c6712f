namespace PriraTor.Pdf
{
    /// <summary>Identifies a particular PDF sub-type.</summary>
    public enum PdfFormats
    {
        /// <summary>A complex primarily for interactivity.</summary>
        Normal,
        /// <summary>A well-structured document type which shouldn't include encryption.</summary>
        PdfA1a,
        /// <summary>A well-structured document type which shouldn't include encryption.</summary>
        PdfA1b,
        /// <summary>A well-structured document type which shouldn't include encryption.</summary>
        PdfA2b
    ,
        PdfA,
        Pdf,
        // Names Core (110) uses (added for the build).
        PdfA3b,
        None = Normal,
        PdfA1B = PdfA1b,
        PdfA2B = PdfA2b,
        PdfA3B = PdfA3b,
    }
}
