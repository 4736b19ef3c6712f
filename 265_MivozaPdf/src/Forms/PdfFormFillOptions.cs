namespace Mivoza.Pdf.Forms
{
	/// <summary>
	/// Provides options used when filling PDF form fields.
	/// </summary>
	public class PdfFormFillOptions
	{
		#region Private fields

		private bool paddingForMultilineTextBoxFields;

		#endregion Private fields

		#region Constructors

		/// <summary>
		/// Initializes an instance of PdfFormFillOptions class.
		/// </summary>
		public PdfFormFillOptions()
		{
			// Padding for multiline text boxes is on by default.
			this.paddingForMultilineTextBoxFields = true;
		}
		
		#endregion Constructors

		#region Public properties

		/// <summary>
		/// Gets or sets a value indicating PDF writer should include padding of multiline text box fields when filling appearance and widgets relationships with field.
		/// </summary>
		public bool PaddingForMultilineTextBoxFields
		{
			get
			{
				return this.paddingForMultilineTextBoxFields;
			}
			set
			{
				this.paddingForMultilineTextBoxFields = value;
			}
		}

		#endregion Public properties
	}
}
