namespace Mivoza.Pdf.Standards
{
    /// <summary>
    /// PDF/UA standard version format.
    /// </summary>
    public enum PdfUAFormat
    {
        /// <summary>
        /// PDF/UA-1
        /// </summary>
        PdfUA1
    }
}
