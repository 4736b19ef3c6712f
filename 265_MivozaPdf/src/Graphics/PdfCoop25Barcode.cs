using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Graphics {
	/// <summary>
	/// Represents cooperative 2 of 5 barcode.
	/// </summary>
	public class PdfCoop25Barcode : PdfCode25Barcode {

		/// <summary>
		/// Initializes a new instance of the PdfCoop25Barcode class.
		/// </summary>
		public PdfCoop25Barcode() {

		}

		/// <summary>
		/// Initializes a new instance of the PdfCoop25Barcode class.
		/// </summary>
		/// <param name="data">Barcode data.</param>
		public PdfCoop25Barcode(string data) : base(data) {

		}

		/// <summary>
		/// Initializes the barcode.
		/// </summary>
		protected override void Initialize() {
			// Start and stop are drawn with the three-element patterns added for 'þ' and 'ÿ'
			// below, unlike the five-element digit patterns.
			startSymbol = 'þ';
			stopSymbol = 'ÿ';

			// Only the ten digits can be encoded.
			allowedSymbols = "0123456789";
			// Wide elements are drawn twice as wide as narrow ones.
			wideToNarrowRatio = 2;

			// Each digit pattern has five elements, exactly two of them wide (value 2); the middle
			// number is the digit's value.
			symbolPatterns['0'] = new RegistrySettings('0', 0, new byte[] { 2, 2, 1, 1, 1 });
			symbolPatterns['1'] = new RegistrySettings('1', 1, new byte[] { 1, 1, 1, 2, 2 });
			symbolPatterns['2'] = new RegistrySettings('2', 2, new byte[] { 1, 1, 2, 1, 2 });
			symbolPatterns['3'] = new RegistrySettings('3', 3, new byte[] { 1, 1, 2, 2, 1 });
			symbolPatterns['4'] = new RegistrySettings('4', 4, new byte[] { 1, 2, 1, 1, 2 });
			symbolPatterns['5'] = new RegistrySettings('5', 5, new byte[] { 1, 2, 1, 2, 1 });
			symbolPatterns['6'] = new RegistrySettings('6', 6, new byte[] { 1, 2, 2, 1, 1 });
			symbolPatterns['7'] = new RegistrySettings('7', 7, new byte[] { 2, 1, 1, 1, 2 });
			symbolPatterns['8'] = new RegistrySettings('8', 8, new byte[] { 2, 1, 1, 2, 1 });
			symbolPatterns['9'] = new RegistrySettings('9', 9, new byte[] { 2, 1, 2, 1, 1 });
			// Start and stop have value 0 and take no part in any checksum by digit value.
			symbolPatterns['þ'] = new RegistrySettings('þ', 0, new byte[] { 2, 1, 2 });
			symbolPatterns['ÿ'] = new RegistrySettings('ÿ', 0, new byte[] { 1, 2, 2 });
		}
	}
}
