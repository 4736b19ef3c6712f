namespace Mivoza.Pdf.Spatial
{
    /// <summary>
    /// Defines fraction display modes.
    /// </summary>
    public enum PdfFractionDisplay
    {
        /// <summary>
        /// Decimal e.g. 5.334.
        /// </summary>
        Decimal = 0,
        /// <summary>
        /// Fraction e.g. 5 1/3.
        /// </summary>
        Fraction = 1,
        /// <summary>
        /// Round e.g. 5.
        /// </summary>
        Round = 2,
        /// <summary>
        /// Truncate e.g. 5.33.
        /// </summary>
        Truncate = 3
    }
}
