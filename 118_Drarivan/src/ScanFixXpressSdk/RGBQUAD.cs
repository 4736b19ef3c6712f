namespace Drarivan.ScanFixXpressSdk
{
	using Drarivan.Common;

	/// <summary>
	/// RGBQUAD is a 4-byte definition per pixel frequently used in DIBs.
	/// </summary>
	struct RGBQUAD
	{
		/// <summary>
		/// A byte representing Blue
		/// </summary>
		public byte rgbBlue;
		/// <summary>
		/// A byte representing Green
		/// </summary>
		public byte rgbGreen;
		/// <summary>
		/// A byte representing Red
		/// </summary>
		public byte rgbRed;
		/// <summary>
		/// A byte present in DIBs, but otherwise unneeded in ScanFix Xpress.
		/// </summary>
		public byte rgbReserved;
	}
}

// end of file
