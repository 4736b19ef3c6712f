using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Represents a Fim barcode which can be written to a PDF file.
	/// </summary>
	public class PdfUspsFimBarcode : Pdf1DBarcode
	{
		/// <summary>
		/// Initializes a new instance of the PdfUspsFimBarcode class.
		/// </summary>
		public PdfUspsFimBarcode() { }

		/// <summary>
		/// Initializes a new instance of the PdfUspsFimBarcode class with specified data.
		/// </summary>
		/// <param name="data">Represents Data </param>
		public PdfUspsFimBarcode(string data) : base(data) { }

		/// <summary>
		/// Performs factory initialization.
		/// </summary>
		protected override void Initialize()
		{
			startSymbol = '\0';
			stopSymbol = '\0';
			enableCheckSum = false;
			showCheckSum = false;
			allowedSymbols = "ABCD";
			intercharacterGapSize = 0.0;
			// Exactly one of the letters A to D is accepted, each mapped to its own fixed bar
			// pattern.
			requiredLength = new [] { 1 };
			barcodeTextPosition = PdfBarcodeTextPosition.None;

			// Each byte array lists alternating element widths in units of the x dimension.
			symbolPatterns['A'] = new RegistrySettings('A', 0, new byte[] { 1, 1, 1, 5, 1, 5, 1, 1, 1 });
			symbolPatterns['B'] = new RegistrySettings('B', 1, new byte[] { 1, 3, 1, 1, 1, 3, 1, 1, 1, 3, 1 });
			symbolPatterns['C'] = new RegistrySettings('C', 2, new byte[] { 1, 1, 1, 3, 1, 3, 1, 3, 1, 1, 1 });
			symbolPatterns['D'] = new RegistrySettings('D', 3, new byte[] { 1, 1, 1, 1, 1, 3, 1, 3, 1, 1, 1, 1, 1 });
		}
	}
}
