namespace Mivoza.Pdf.Graphics
{
    using Core.Exceptions;

    /// <summary>
    /// Represents a specific exception that is called when some error occurred during barcode generation phase.
    /// </summary>
    public class PdfBarcodeException : PdfException
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfBarcodeException" /> class for a specific case.
        /// </summary>
        /// <param name="message">The message.</param>
        public PdfBarcodeException(string message)
            : base(message)
        {
        }

        #endregion Constructors
    }
}
