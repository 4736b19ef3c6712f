using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Represents an Upc-A barcode which can be written to a PDF file.
	/// </summary>
	public class PdfUpcaBarcode : PdfEanBarcode
	{
		/// <summary>
		/// Initializes a new instance of the PdfUpcaBarcode class.
		/// </summary>
		public PdfUpcaBarcode() { }
		
		/// <summary>
		/// Initializes a new instance of the PdfUpcaBarcode class with specified data.
		/// </summary>
		/// <param name="data">Represents data</param>
		public PdfUpcaBarcode(string data) : base(data) { }

		/// <summary>
		/// Performs factory initialization.
		/// </summary>
		protected override void Initialize()
		{
			// Base defaults are set first so the UPC-A specific values below override them.
			base.Initialize();
			separateCheckDigit = true;
			splitData = true;
			// Eleven digits are accepted; the check digit is computed and appended rather than
			// supplied.
			requiredLength = new [] { 11 };
			groupEncodeCount = 6;
			groupDisplayCount = 5;
		}

		/// <summary>
		/// Returns text representation of barCode.
		/// </summary>
		/// <returns>Text representation of barCode.</returns>
		protected override string GetBarcodeText()
		{
			char[] checkSumSymbols = null;
			string checkSumText = "";

			// With the checksum disabled the text is the bare data with no trailing digit.
			if (enableCheckSum)
			{
				checkSumSymbols = GetCheckSumSymbols();

				checkSumText += checkSumSymbols[0];
			}

			return (data + checkSumText);
		}

		/// <summary>
		/// Returns barcode symbols that will be encoded into barCode bars.
		/// </summary>
		/// <returns>Barcode symbols that will be encoded into barCode bars.</returns>
		protected override string GetBarcodeSymbols()
		{
			string startBarcodeText = startSymbol != '\0' && showStartStopCharacters ? new string(startSymbol, 1) : "";
			string endBarcodeText = stopSymbol != '\0' && showStartStopCharacters ? new string(stopSymbol, 1) : "";

			string barCode = GetBarcodeText();

			// A leading zero is prepended so the UPC-A data is encoded as a thirteen digit EAN
			// with first digit 0.
			return startBarcodeText + GetDataToEncode("0" + barCode) + endBarcodeText;
		}
	}
}
