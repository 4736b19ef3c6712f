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

		public void Dispose()
		{
			_component = null;
		}
	}
}
