using System.Text;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Graphics {
	/// <summary>
	/// Represents EAN 8 barcode.
	/// </summary>
	public class PdfEan8Barcode : PdfEanBarcode {

		/// <summary>
		/// Initializes a new instance of the PdfEan8Barcode class.
		/// </summary>
		public PdfEan8Barcode() {
		}

		/// <summary>
		/// Initializes a new instance of the PdfEan8Barcode class.
		/// </summary>
		/// <param name="data">Barcode data.</param>
		public PdfEan8Barcode(string data)
			: base(data) {
		}


		/// <summary>
		/// Initializes the barcode.
		/// </summary>
		protected override void Initialize() {
			base.Initialize();

			// Same settings as EAN-13, but with 7 input digits in groups of 4.
			separateCheckDigit = false;

			splitData = true;
			requiredLength = new int[] { 7 };
			groupEncodeCount = 4;
			groupDisplayCount = 4;
		}

		/// <summary>
		/// EAN-8 has no leading digit outside the bars, so an empty string is returned.
		/// </summary>
		protected override string GetFirstDigit() {
			return "";
		}

		/// <summary>
		/// Returns the data to encode
		/// </summary>
		/// <param name="originalData">The data the barcode representing</param>
		/// <returns></returns>
		protected override string GetDataToEncode(string originalData) {
			StringBuilder returnValue = new StringBuilder();

			for (int i = 0; i < 4; i++) {
				// The first four digits become their numeric values 0 to 9 as characters, not the
				// digit characters; the data must have at least four characters.
				int data = originalData[i] - '0';
				returnValue.Append((char)data);
			}

			// The middle symbol sits between the left four and the rest.
			returnValue.Append(middleSymbol);

			// Everything after the fourth character is added unchanged, as digit characters,
			// unlike the left half.
			returnValue.Append(originalData.Substring(4));

			return returnValue.ToString();
		}
	}
}
