namespace Mivoza.Pdf.Standards
{
    /// <summary>
    /// PDF/A standard version format.
    /// </summary>
    public enum PdfAFormat
    {
        /// <summary>
        /// PDF/A-1b (most basic archival standard).
        /// </summary>
        PdfA1b,
        /// <summary>
        /// PDF/A-2a (level A enables more precise tagging scheme).
        /// </summary>
        PdfA2a,
        /// <summary>
        /// PDF/A-2b.
        /// </summary>
        PdfA2b,
        /// <summary>
        /// PDF/A-2u.
        /// </summary>
        PdfA2u,
        /// <summary>
        /// PDF/A-3a (level A enables more precise tagging scheme).
        /// </summary>
        PdfA3a,
        /// <summary>
        /// PDF/A-3b.
        /// </summary>
        PdfA3b,
        /// <summary>
        /// PDF/A-3u.
        /// </summary>
        PdfA3u,
    }
}
