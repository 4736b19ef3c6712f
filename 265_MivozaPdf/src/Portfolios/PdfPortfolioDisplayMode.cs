namespace Mivoza.Pdf.Portfolios
{
    /// <summary>
    /// Defines how documents are displayed in the Document Catalog.
    /// </summary>
    public enum PdfPortfolioDisplayMode
    {
        /// <summary>
        /// Show the contents in Details mode.
        /// </summary>
        Details = 0,
        /// <summary>
        /// Show the contents in Tile mode.
        /// </summary>
        Tile = 1,
        /// <summary>
        /// No file attachments should be shown in the Document Catalog.
        /// </summary>
        Hidden = 2,
    }
}
