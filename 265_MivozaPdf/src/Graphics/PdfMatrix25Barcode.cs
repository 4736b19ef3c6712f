/*
 * Sets up a digits-only 2-of-5 symbology by filling the inherited symbol table with one pattern
 * per digit plus a shared start/stop pattern. Drawing, validation and checksum handling are
 * inherited unchanged.
 */
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Representd Matrix2of5 barcode.
	/// </summary>
	public class PdfMatrix25Barcode : PdfCode25Barcode
	{
		/// <summary>
		/// Creates an instance of Matrix2of5 barcode.
		/// </summary>
		public PdfMatrix25Barcode()
		{
		}

		/// <summary>
		/// Creates an instance of Matrix2of5 barcode.
		/// </summary>
		/// <param name="data">Barcode data.</param>
		public PdfMatrix25Barcode(string data)
			: base(data)
		{
		}

		/// <summary>
		/// Initializes barcode properties.
		/// </summary>
		protected override void Initialize()
		{
			// base.Initialize() is not called, so every setting comes from this method. Start and
			// stop use the same character, 255, which is outside allowedSymbols and so never
			// clashes with data.
			startSymbol = stopSymbol = (char)255;
			allowedSymbols = "0123456789";
			wideToNarrowRatio = 2.0;
			// Every entry is 1 or 2. Each digit pattern holds exactly two 2s, while the start/stop
			// pattern holds one.
			symbolPatterns['0'] = new RegistrySettings('0', 0, new byte[] { 1, 1, 2, 2, 1 });
			symbolPatterns['1'] = new RegistrySettings('1', 1, new byte[] { 2, 1, 1, 1, 2 });
			symbolPatterns['2'] = new RegistrySettings('2', 2, new byte[] { 1, 2, 1, 1, 2 });
			symbolPatterns['3'] = new RegistrySettings('3', 3, new byte[] { 2, 2, 1, 1, 1 });
			symbolPatterns['4'] = new RegistrySettings('4', 4, new byte[] { 1, 1, 2, 1, 2 });
			symbolPatterns['5'] = new RegistrySettings('5', 5, new byte[] { 2, 1, 2, 1, 1 });
			symbolPatterns['6'] = new RegistrySettings('6', 6, new byte[] { 1, 2, 2, 1, 1 });
			symbolPatterns['7'] = new RegistrySettings('7', 7, new byte[] { 1, 1, 1, 2, 2 });
			symbolPatterns['8'] = new RegistrySettings('8', 8, new byte[] { 2, 1, 1, 2, 1 });
			symbolPatterns['9'] = new RegistrySettings('9', 9, new byte[] { 1, 2, 1, 2, 1 });
			symbolPatterns[(char)255] = new RegistrySettings((char)255, 0, new byte[] { 2, 1, 1, 1, 1 });
		}
	}
}
