using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Content;

namespace Mivoza.Pdf.Content
{
	/// <summary>
	/// Defines the options that control the text extraction.
	/// </summary>
	public partial class PdfTextExtractionOptions
	{
		private PdfVisualRectangle _visualExtractionBounds;

		private PdfStandardRectangle _extractionBounds;

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfTextExtractionOptions" /> class.
		/// </summary>
		public PdfTextExtractionOptions()
		{
			// Glyphs partly inside the bounds are included by default.
			this._includePartialMatches = true;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfTextExtractionOptions" /> class.
		/// </summary>
		/// <param name="visualExtractionBounds">Text extraction bounds.</param>
		public PdfTextExtractionOptions(PdfVisualRectangle visualExtractionBounds)
			: this()
		{
			// Only the visual bounds are set here; ExtractionBounds stays at its default until
			// assigned.
			this._visualExtractionBounds = visualExtractionBounds;
		}

		/// <summary>
		/// Gets or sets the extraction bounds.
		/// </summary>
		/// <value>The visual bounds.</value>
		public PdfVisualRectangle VisualExtractionBounds
		{
			get
			{
				return this._visualExtractionBounds;
			}

			set
			{
				this._visualExtractionBounds = value;
			}
		}

		/// <summary>
		/// Gets or sets the extraction bounds.
		/// </summary>
		/// <value>The standard bounds.</value>
		internal PdfStandardRectangle ExtractionBounds
		{
			get
			{
				return this._extractionBounds;
			}

			set
			{
				this._extractionBounds = value;
			}
		}

		private bool _includePartialMatches;

		/// <summary>
		/// Gets or sets value allowing the text extraction of glyph partially within extraction bounds.
		/// </summary>
		/// <value>Include partial matches.</value>
		public bool IncludePartialMatches
		{
			get
			{
				return this._includePartialMatches;
			}

			set
			{
				this._includePartialMatches = value;
			}
		}
	}
}
