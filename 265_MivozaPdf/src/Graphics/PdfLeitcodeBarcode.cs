namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Represents Leitcode barcode.
	/// </summary>
	public class PdfLeitcodeBarcode : PdfCode25InterleavedBarcode
	{
		/// <summary>
		/// Creates an instance of Leitcode barcode.
		/// </summary>
		public PdfLeitcodeBarcode()
		{
		}

		/// <summary>
		/// Creates an instance of Leitcode barcode.
		/// </summary>
		/// <param name="data">Barcode data.</param>
		public PdfLeitcodeBarcode(string data)
			: base(data)
		{
		}

		/// <summary>
		/// Initializes barcode properties.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();
			// Thirteen entered digits; the check digit printed with them makes fourteen.
			requiredLength = new int[] { 13 };
			showCheckSum = true;
		}

		/// <summary>
		/// Gets barcode checksum symbols.
		/// </summary>
		/// <returns>Returns array of barcode checksum symbols.</returns>
		protected internal override char[] GetCheckSumSymbols()
		{
			char[] checkSumSymbols = new char[1];

			int checkSum = 0;
			// Weights alternate 4, 9, 4, 9 from the leftmost digit.
			int[] values = new int[] { 4, 9 };
			for (int count = 0; count < data.Length; count++)
			{
				checkSum += ((data[count] - '0') * values[count % 2]);
			}

			checkSum = checkSum % 10;
			// The outer modulo maps a remainder of 0 to 0 rather than 10. Example: sum 87 gives 7,
			// then (10 - 7) % 10 = 3.
			checkSum = (10 - checkSum) % 10;

			checkSumSymbols[0] = (char)('0' + checkSum);

			return checkSumSymbols;
		}

		/// <summary>
		/// Gets barcode text.
		/// </summary>
		/// <returns>Returns barcode text.</returns>
		protected override string GetBarcodeText()
		{
			string barText = base.GetBarcodeText();
			// Assumes the base text holds at least fourteen characters: thirteen digits plus the
			// check digit shown because showCheckSum is set. Example: 1234567890123 plus check 4
			// prints as "12345.678 901.23 4".
			barText = barText.Substring(0, 5) + "." + barText.Substring(5, 3) + " " + barText.Substring(8, 3) + "." + barText.Substring(11, 2) + " " + barText.Substring(13, 1);
			return barText;
		}
	}
}
