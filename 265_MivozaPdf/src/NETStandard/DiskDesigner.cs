using System.Collections.Generic;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Encodings;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.NETStandard
{

	/// <summary>
	/// Represents handling context for <see cref="PdfFormTextExtractor"/> class.
	/// </summary>
	internal class DiskDesigner
	{

		/// <summary>
		/// Initializes new instance of the <see cref="DiskDesigner"/> class.
		/// </summary>
		/// <param name="resources">PDF resources collection.</param>
		internal DiskDesigner(PdfCosDictionary resources)
		{
			// The resources may be swapped through Resources while processing, and colour
			// space names are then looked up in the new set.
			previousValues = resources;
			// Keys are the font dictionaries themselves, so a font is loaded once per context and
			// later uses find it by the same dictionary.
			handlerLength = new Dictionary<PdfCosDictionary, StoreEditor>();
			// The metrics cache is keyed the same way as the fonts map and lasts as long as this
			// context, so it is shared by every stream handled with it.
			outputCache = new Dictionary<PdfCosDictionary, PdfFontMetrics>();
		}


		/// <summary>
		/// Gets or sets the resources collection.
		/// </summary>
		internal PdfCosDictionary Resources
		{
			get
			{
				// This is the resources set that TemplateService uses when it resolves colour
				// space names.
				return previousValues;
			}
			set
			{
				previousValues = value;
			}
		}


		/// <summary>
		/// Gets processed fonts map that represents references between PDF font objects and loaded font objects.
		/// </summary>
		internal Dictionary<PdfCosDictionary, StoreEditor> ProcessedFonts
		{
			get
			{
				return handlerLength;
			}
		}


		/// <summary>
		/// Gets the font cache map that represents the cache of loaded font metrics.
		/// </summary>
		internal Dictionary<PdfCosDictionary, PdfFontMetrics> FontMetricsCache
		{
			get
			{
				return outputCache;
			}
		}


		/// <summary>
		/// Gets or sets the encoding.
		/// </summary>
		internal PdfEncodingCollection SortAspect
		{
			get
			{
				// This has no value until it is set; the constructor leaves it null.
				return nextColor;
			}
			set
			{
				nextColor = value;
			}
		}


		/// <summary>
		/// Gets of sets the text extracting options.
		/// </summary>
		internal PdfTextExtractionOptions TextExtractionOptions
		{
			get
			{
				// This is also null until a caller sets it, since the constructor does not assign
				// it.
				return optionsList;
			}
			set
			{
				optionsList = value;
			}
		}


		/// <summary>
		/// Represents the PDF resources collection.
		/// </summary>
		private PdfCosDictionary previousValues;


		/// <summary>
		/// Represents the fonts map.
		/// </summary>
		private Dictionary<PdfCosDictionary, StoreEditor> handlerLength;


		/// <summary>
		/// Represents the cache of loaded fonts metrics.
		/// </summary>
		private Dictionary<PdfCosDictionary, PdfFontMetrics> outputCache;


		/// <summary>
		/// Represents the encoding.
		/// </summary>
		private PdfEncodingCollection nextColor;


		/// <summary>
		/// Represents text extraction options.
		/// </summary>
		private PdfTextExtractionOptions optionsList;

	}
}
