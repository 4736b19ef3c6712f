using System.Text;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Represents an Upc-E barcode which can be written to a PDF file.
	/// </summary>
	public class PdfUpceBarcode : PdfEanBarcode
	{
		private byte[][] parityPatterns;

		/// <summary>
		/// Initializes a new instance of the PdfUpceBarcode class.
		/// </summary>
		public PdfUpceBarcode() { }

		/// <summary>
		/// Initializes a new instance of the PdfUpceBarcode class with specified data.
		/// </summary>
		/// <param name="data">Represents data</param>
		public PdfUpceBarcode(string data) : base(data) { }

		/// <summary>
		/// Performs factory initialization.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();
			separateCheckDigit = true;
			splitData = false;
			// Seven characters are expected: the number system digit followed by six UPC-E digits.
			requiredLength = new [] { 7 };
			
			// Indexes 0 to 9 serve number system 0 and 10 to 19 number system 1, each selected by
			// the check digit.
			parityPatterns = new byte[20][];

			// Each entry gives, per encoded digit, an offset of 0 or 16 added to the digit's
			// character code to pick its parity set.
			parityPatterns[0] = new byte[] { 16, 16, 16, 0, 0, 0 };
			parityPatterns[1] = new byte[] { 16, 16, 0, 16, 0, 0 };
			parityPatterns[2] = new byte[] { 16, 16, 0, 0, 16, 0 };
			parityPatterns[3] = new byte[] { 16, 16, 0, 0, 0, 16 };
			parityPatterns[4] = new byte[] { 16, 0, 16, 16, 0, 0 };
			parityPatterns[5] = new byte[] { 16, 0, 0, 16, 16, 0 };
			parityPatterns[6] = new byte[] { 16, 0, 0, 0, 16, 16 };
			parityPatterns[7] = new byte[] { 16, 0, 16, 0, 16, 0 };
			parityPatterns[8] = new byte[] { 16, 0, 16, 0, 0, 16 };
			parityPatterns[9] = new byte[] { 16, 0, 0, 16, 0, 16 };
			parityPatterns[10] = new byte[] { 0, 0, 0, 16, 16, 16 };
			parityPatterns[11] = new byte[] { 0, 0, 16, 0, 16, 16 };
			parityPatterns[12] = new byte[] { 0, 0, 16, 16, 0, 16 };
			parityPatterns[13] = new byte[] { 0, 0, 16, 16, 16, 0 };
			parityPatterns[14] = new byte[] { 0, 16, 0, 0, 16, 16 };
			parityPatterns[15] = new byte[] { 0, 16, 16, 0, 0, 16 };
			parityPatterns[16] = new byte[] { 0, 16, 16, 16, 0, 0 };
			parityPatterns[17] = new byte[] { 0, 16, 0, 16, 0, 16 };
			parityPatterns[18] = new byte[] { 0, 16, 0, 16, 16, 0 };
			parityPatterns[19] = new byte[] { 0, 16, 16, 0, 16, 0 };

			symbolPatterns['ÿ'] = new RegistrySettings('ÿ', 0, new byte[] { 0, 1, 1, 1, 1, 1, 1 });
		}

		/// <summary>
		/// Returns text representation of barcode.
		/// </summary>
		/// <returns>Text representation of barcode.</returns>
		protected override string GetBarcodeText()
		{
			// The check digit is computed over the expanded UPC-A form, not over the UPC-E digits
			// themselves.
			string tmp = ExpandToUpcA(data);
			string checkSumText = new string(GetCheckSumSymbols(tmp));

			return (data + checkSumText);
		}

		/// <summary>
		/// Returns barcode symbols that will be encoded into barcode bars.
		/// </summary>
		/// <returns>Barcode symbols that will be encoded into barCode bars.</returns>
		protected override string GetBarcodeSymbols()
		{
			string startBarcodeText = startSymbol != '\0' && showStartStopCharacters ? new string(startSymbol, 1) : "";
			string endBarcodeText = stopSymbol != '\0' && showStartStopCharacters ? new string(stopSymbol, 1) : "";

			// The number system digit is not encoded as bars; it is carried only by the parity
			// pattern.
			return startBarcodeText + GetDataToEncode(data.Substring(1)) + endBarcodeText ;
		}

		/// <summary>
		/// Returns encoded representation of barCode data.
		/// </summary>
		/// <param name="originalData">Data to encode.</param>
		/// <returns>Encoded representation of barCode data.</returns>
		protected override string GetDataToEncode(string originalData)
		{
			StringBuilder result = new StringBuilder();
			string tmp = ExpandToUpcA(data);
			// Subtracting 48 turns the check digit character into its numeric value 0 to 9.
			int checkSumSymbols = GetCheckSumSymbols(tmp)[0] - 48;

			// Number system 1 uses the second half of the table, so check digit 3 with leading '1'
			// selects pattern 13.
			checkSumSymbols = ((data[0] == '0') ? checkSumSymbols : checkSumSymbols + 10);

			byte[] numberFormat = parityPatterns[checkSumSymbols];

			for (int i = 0; i < originalData.Length; i++)
			{
				int symbol = originalData[i] - 48;
				
				// numberFormat has six entries, so originalData must be at most six characters
				// long.
				result.Append((char)(symbol + numberFormat[i]));
			}

			return result.ToString();
		}

		private string ExpandToUpcA(string upceData)
		{
			string tmp = "";
			
			// The seventh character decides how the six digits expand to UPC-A; for example
			// "0123452" becomes "01200000345".
			if (upceData[6] == '0' || upceData[6] == '1' || upceData[6] == '2')
			{
				tmp = upceData.Substring(1, 2) + upceData.Substring(6, 1) + "0000" + upceData.Substring(3, 3);
			}

			if (upceData[6] == '3')
			{
				tmp = upceData.Substring(1, 3) + "00000" + upceData.Substring(4, 2);
			}

			if (upceData[6] == '4')
			{
				tmp = upceData.Substring(1, 4) + "00000" + upceData.Substring(5, 1);
			}

			if (upceData[6] == '5' || upceData[6] == '6' || upceData[6] == '7' || upceData[6] == '8' || upceData[6] == '9')
			{
				tmp = upceData.Substring(1, 5) + "0000" + upceData.Substring(6, 1);
			}

			// The number system digit is kept in front so the result has eleven digits, ready for
			// the check digit.
			return (upceData.Substring(0, 1) + tmp);
		}

		protected internal override bool ValidateData(string rawData)
		{
			bool result = base.ValidateData(rawData);

			// Only number systems 0 and 1 are accepted, matching the two halves of the parity
			// table.
			if (result && rawData[0] != '0' && rawData[0] != '1')
			{
				result = false;
			}

			return result;
		}
	}
}
