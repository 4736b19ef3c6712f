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
        PdfA2b
    }
}
