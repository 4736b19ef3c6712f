namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Represents Jan-13 barcode.
	/// </summary>
	public class PdfJan13Barcode : PdfEanBarcode
	{
		/// <summary>
		/// Initializes an instance of Jan-13 barcode.
		/// </summary>
		public PdfJan13Barcode()
		{
		}

		/// <summary>
		/// Initializes an instance of Jan-13 barcode.
		/// </summary>
		/// <param name="data">Barcode data.</param>
		public PdfJan13Barcode(string data)
		   : base(data)
		{
		}

		/// <summary>
		/// Initializes barcode properties.
		/// </summary>
		protected override void Initialize()
		{
			// Base settings come first so these values override the defaults.
			base.Initialize();
			separateCheckDigit = false;
			splitData = true;
			// Ten digits are entered; with the two-digit prefix this makes twelve before the check
			// digit.
			requiredLength = new int[] { 10 };
			groupEncodeCount = 6;
			groupDisplayCount = 6;
		}

		/// <summary>
		/// Gets barcode data prefix.
		/// </summary>
		/// <returns>Returns barcode data prefix.</returns>
		protected override string GetDataPrefix()
		{
			return "49";
		}
	}
}
