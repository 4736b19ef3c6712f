using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Graphics {
	/// <summary>
	/// Represents EAN 13 barcode.
	/// </summary>
	public class PdfEan13Barcode : PdfEanBarcode {

		/// <summary>
		/// Initializes a new instance of the PdfEan13Barcode class.
		/// </summary>
		public PdfEan13Barcode() {
		}

		/// <summary>
		/// Initializes a new instance of the PdfEan13Barcode class.
		/// </summary>
		/// <param name="data">Barcode data.</param>
		public PdfEan13Barcode(string data) : base(data) {
		}


		/// <summary>
		/// Initializes the barcode.
		/// </summary>
		protected override void Initialize() {
			// The base set-up runs first so the settings below override its defaults.
			base.Initialize();

			separateCheckDigit = false;

			splitData = true;
			// Only 12 digits are accepted as input; the check digit is not part of the data.
			requiredLength = new int[] { 12 };
			// Each half of the bars holds 6 digits.
			groupEncodeCount = 6;
			groupDisplayCount = 6;

		}
	}
}
