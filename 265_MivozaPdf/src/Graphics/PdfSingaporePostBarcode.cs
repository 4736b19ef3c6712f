namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Represents Singapore Post barcode.
	/// </summary>
	public class PdfSingaporePostBarcode : PdfRm4sccBarcode
	{
		/// <summary>
		/// Creates an instance of Singapore Post barcode.
		/// </summary>
		public PdfSingaporePostBarcode() : base()
		{
		}

		/// <summary>
		/// Creates an instance of Singapore Post barcode.
		/// </summary>
		/// <param name="data">Barcode data.</param>
		public PdfSingaporePostBarcode(string data)
			: base(data)
		{
		}
	}
}
