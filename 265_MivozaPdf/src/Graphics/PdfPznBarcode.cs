using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Represents PZN barcode.
	/// </summary>
	public class PdfPznBarcode : PdfCode39Barcode
	{
		/// <summary>
		/// Creates an instance of PZN barcode.
		/// </summary>
		public PdfPznBarcode()
		{
		}

		/// <summary>
		/// Creates an instance of PZN barcode.
		/// </summary>
		/// <param name="data">Barcode data.</param>
		public PdfPznBarcode(string data)
		{
			// Assigned through the property rather than the base constructor, so the property's
			// setter logic runs.
			this.Data = data;
		}

		/// <summary>
		/// Initializes barcode properties.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();
			allowedSymbols = "0123456789";
			requiredLength = new int[] { 6 };
			showCheckSum = true;
		}

		/// <summary>
		/// Gets barcode checksum symbols.
		/// </summary>
		/// <returns>Returns barcode checksum symbols.</returns>
		protected internal override char[] GetCheckSumSymbols()
		{
			int checkSum = 0;
			// Weights start at 2 on the first digit and increase by one per digit.
			int position = 2;
			// The sum uses the encoded data and each symbol's table value, not the raw characters.
			string dataString = GetDataToEncode(data);
			for (int count = 0; count < dataString.Length; count++)
			{
				RegistrySettings pattern = symbolPatterns[dataString[count]];
				checkSum += pattern.CheckValue * position;
				position++;
			}
			// A remainder of 10 has no single check digit, so null is returned and no check
			// character is printed.
			checkSum = checkSum % 11;
			if (checkSum != 10)
			{
				char checkSumSymbol = GetSymbolByValue(checkSum);
				if (checkSumSymbol != '\0')
				{
					return new char[] { checkSumSymbol };
				}
			}
			return null;
		}

		/// <summary>
		/// Adds hyphen to barcode symbol.
		/// </summary>
		/// <returns>Returns barcode symbol text.</returns>
		protected override string GetBarcodeSymbols()
		{
			// Assumes the symbols string has at least one character, the start symbol, before the
			// insert position.
			return base.GetBarcodeSymbols().Insert(1, "-");
		}

		/// <summary>
		/// Gets barcode text.
		/// </summary>
		/// <returns>Returns barcode text.</returns>
		protected override string GetBarcodeText()
		{
			char checkSum = '\0';
			char[] checkSumSymbols;

			if (showCheckSum)
			{
				checkSumSymbols = GetCheckSumSymbols();
				if (checkSumSymbols != null)
				{
					checkSum = checkSumSymbols[0];
				}
			}

			// The shown text always starts with "PZN-", whatever the symbol string holds.
			string barText = "PZN-" + data;
			if (checkSum != '\0')
			{
				barText += checkSum.ToString();
			}
			return barText;
		}
	}
}
