namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Represents KIX barcode.
	/// </summary>
	public class PdfKixBarcode : PdfRm4sccBarcode
	{
		/// <summary>
		/// Creates an instance of KIX barcode.
		/// </summary>
		public PdfKixBarcode()
		{
		}

		/// <summary>
		/// Creates an instance of KIX barcode.
		/// </summary>
		/// <param name="data">Barcode data.</param>
		public PdfKixBarcode(string data)
			: base(data)
		{
		}

		/// <summary>
		/// Initialize barcode parameters.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();
			// Both symbols are cleared so no start or stop bars are drawn, unlike the parent
			// class.
			startSymbol = '\0';
			stopSymbol = '\0';
		}

		/// <summary>
		/// Gets barcode checksum symbols.
		/// </summary>
		/// <returns>Returns barcode checksum symbols.</returns>
		protected internal override char[] GetCheckSumSymbols()
		{
			// No checksum symbol is appended for this type, even though the parent enables
			// checksums.
			return null;
		}
	}
}
