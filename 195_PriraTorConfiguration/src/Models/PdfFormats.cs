namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// Members rely on implicit numbering, so inserting one renumbers those after it.
    /// </summary>
    public enum PdfFormats
    {
        Pdf1_3,
        Pdf1_4,
        Pdf1_7,
        PdfA1a,
        PdfA1b,
        PdfA2b,
        // Names Core (110) uses (added for the build): the version and PDF/A family names stand for
        // the members above; PdfA3b, Pdf15 and the image-only / image-with-text outputs are new.
        PdfA3b,
        Pdf15,
        ImageOnly,
        ImageText,
        Pdf13 = Pdf1_3,
        Pdf17 = Pdf1_7,
        PdfA1 = PdfA1b,
        PdfA2 = PdfA2b,
        PdfA3 = PdfA3b,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Image = 10,
        Pdf14 = Pdf1_4,
        PdfCompressed = 11,
    }
}
