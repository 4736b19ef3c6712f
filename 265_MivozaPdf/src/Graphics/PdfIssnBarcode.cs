namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Represents International Standard Serial Number (ISSN) barcode.
	/// </summary>
	public class PdfIssnBarcode : PdfEanBarcode
	{
		/// <summary>
		/// Initializes an instance of International Standard Serial Number (ISSN) barcode.
		/// </summary>
		public PdfIssnBarcode()
		{
		}

		/// <summary>
		/// Initializes an instance of International Standard Serial Number (ISSN) barcode.
		/// </summary>
		/// <param name="data">Barcode data.</param>
		public PdfIssnBarcode(string data)
			: base(data)
		{
		}

		/// <summary>
		/// Initializes barcode properties.
		/// </summary>
		protected override void Initialize()
		{
			// Base settings are applied first so the ISSN values below take precedence over them.
			base.Initialize();
			separateCheckDigit = false;
			splitData = true;
			// Nine digits are entered; the three-digit prefix below makes the encoded number
			// twelve digits plus check digit.
			requiredLength = new int[] { 9 };
			groupEncodeCount = 6;
			groupDisplayCount = 6;
		}

		/// <summary>
		/// Gets barcode data prefix.
		/// </summary>
		/// <returns>Returns barcode data prefix.</returns>
		protected override string GetDataPrefix()
		{
			// Prepended to the entered data, so the caller supplies only the nine digits after it.
			return "977";
		}
	}
}
