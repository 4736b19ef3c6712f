namespace Mivoza.Pdf.Content
{
	/// <summary>
	/// Defines type of the PdfVisualObject.
	/// </summary>
	public enum PdfVisualObjectType
	{
		/// <summary>
		/// PdfPathVisualObject.
		/// </summary>
		Path,

		/// <summary>
		/// PdfTextVisualObject.
		/// </summary>
		Text,

		/// <summary>
		/// PdfShadingVisualObject.
		/// </summary>
		Shading
	}
}
