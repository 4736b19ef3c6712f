using System;

namespace Drarivan.BarcodeXpressSdk
{
	/// <summary>The barcode writer of a BarcodeXpress component.</summary>
	public class Writer : IDisposable
	{
		private BarcodeXpress _component;

		internal Writer(BarcodeXpress component)
		{
			_component = component;
		}

		/// <summary>
		/// Draws a barcode and returns its bitmap as a DIB handle. Writing barcodes is the engine's
		/// writer, which the stand-in engine behind this part does not have (it only reads them), so
		/// this says so. (Added for the build: Core's BarcodeUtil calls it.)
		/// </summary>
		public IntPtr CreateBitmap(BarcodeType type, string value, int bar_size, int height, int value_gap, int font_size, string header)
		{
			throw new NotSupportedException("BarcodeXpress: writing barcodes is the engine's writer, which is not available here.");
		}

		public void Dispose()
		{
			_component = null;
		}
	}
}
