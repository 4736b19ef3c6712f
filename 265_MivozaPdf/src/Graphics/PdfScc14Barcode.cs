using System;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Represents SCC-14 barcode.
	/// </summary>
	public class PdfScc14Barcode : PdfCode128CBarcode
	{
		/// <summary>
		/// Creates an instance of SCC-14 barcode.
		/// </summary>
		public PdfScc14Barcode()
		{
		}

		/// <summary>
		/// Creates an instance of SCC-14 barcode.
		/// </summary>
		/// <param name="data">Barcode data.</param>
		public PdfScc14Barcode(string data)
			: base(data)
		{
		}

		/// <summary>
		/// Initializes barcode parameters.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();
			// Base settings come first so the digits-only alphabet and 13-digit length replace the
			// base alphabet.
			allowedSymbols = "0123456789";
			requiredLength = new int[] { 13 };
			showCheckSum = true;
			enableCheckSum = true;
		}

		/// <summary>
		/// Gets barcode checksum symbols.
		/// </summary>
		/// <returns>Returns array of barcode checksum symbols.</returns>
		protected internal override char[] GetCheckSumSymbols()
		{
			if (enableCheckSum)
			{
				char[] checkSumSymbols = new char[1];
				int totalSum = 0;
				bool alternator = true;
				// Weight 3 goes on the rightmost digit, then weights alternate 3, 1 toward the
				// left.
				for (int count = data.Length - 1; count >= 0; count--)
				{
					int weight = alternator ? 3 : 1;
					int dataDigit = data[count] - '0';
					totalSum += dataDigit * weight;
					alternator = !alternator;
				}

				// Gives the digit that brings the weighted sum up to a multiple of ten. Example:
				// sum 86 gives 4.
				if ((totalSum % 10) == 0)
				{
					checkSumSymbols[0] = '0';
				}
				else
				{
					checkSumSymbols[0] = (char)('0' + (10 - (totalSum % 10)));
				}

				return checkSumSymbols;
			}
			return null;
		}

		/// <summary>
		/// Gets barcode text.
		/// </summary>
		/// <returns>Returns barcode text.</returns>
		protected override string GetBarcodeText()
		{
			string checkSum = "";
			if (showCheckSum)
			{
				char[] checkSumSymbols = GetCheckSumSymbols();
				if (checkSumSymbols != null)
				{
					checkSum = new string(checkSumSymbols[0], 1);
				}
			}
			// The application identifier shown in brackets matches the "01" encoded in the
			// symbols.
			return "(01)" + data + checkSum;
		}

		/// <summary>
		/// Gets barcode symbols.
		/// </summary>
		/// <returns>Returns barcode symbols.</returns>
		protected override string GetBarcodeSymbols()
		{
			string startSymbolString = (startSymbol != '\0' && showStartStopCharacters) ? new String(startSymbol, 1) : "";
			string stopSymbolString = (stopSymbol != '\0' && showStartStopCharacters) ? new String(stopSymbol, 1) : "";

			// Marker character code 240 is placed ahead of the identifier and data in the encoded
			// string.
			string supplementingMarkerString = new string((char)240, 1);
			// Indexes the result directly, so it relies on enableCheckSum being true; when it is
			// false the method returns null.
			string checkSumString = new string(GetCheckSumSymbols()[0], 1);

			return startSymbolString + supplementingMarkerString + "01" + data + checkSumString + stopSymbolString;
		}
	}
}
