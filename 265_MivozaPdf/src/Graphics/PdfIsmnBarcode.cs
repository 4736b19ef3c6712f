namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Represents International Standard Music Number (ISMN) barcode.
	/// </summary>
	public class PdfIsmnBarcode : PdfEanBarcode
	{
		/// <summary>
		/// Creates an instance of International Standard Music Number (ISMN) barcode.
		/// </summary>
		public PdfIsmnBarcode()
		{
		}

		/// <summary>
		/// Creates an instance of International Standard Music Number (ISMN) barcode.
		/// </summary>
		/// <param name="data">Barcode data.</param>
		public PdfIsmnBarcode(string data)
			: base(data)
		{
		}

		/// <summary>
		/// Initializes barcode parameters.
		/// </summary>
		protected override void Initialize()
		{
			// Base settings are applied first so the fields set below override them; calling it
			// later would reset these values.
			base.Initialize();
			separateCheckDigit = false;
			splitData = true;
			// Nine digits are entered; with the three-digit prefix from GetDataPrefix this gives
			// twelve before the check digit.
			requiredLength = new int[] { 9 };
			groupEncodeCount = 6;
			groupDisplayCount = 6;
		}

		/// <summary>
		/// Gets barcode prefix based on entered data.
		/// </summary>
		/// <returns>Returns barcode data prefix.</returns>
		protected override string GetDataPrefix()
		{
			// Prepended to the entered data, so it must not be typed by the user.
			return "979";
		}
	}
}
