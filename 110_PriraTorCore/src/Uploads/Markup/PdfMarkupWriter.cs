/*
 * Reads the upload's markup settings, resolves placeholders in the markup text, and passes
 * everything to PdfMarkup.Apply, returning its boolean result.
 */
using Microsoft.Extensions.Logging;

using PriraTor.Uploads.Markup;
using PriraTor.Core.Imaging.Annotations;
using PriraTor.Core.Pdf;
using PriraTor.Placeholders;
using PriraTor.Configuration.Models;

namespace PriraTor.Core.Uploads.Markup;


public class PdfMarkupWriter : IMarkupWriter
{
	private readonly UploadConfiguration _upload;
	private readonly ILogger _logger;


	public PdfMarkupWriter(UploadConfiguration upload, ILogger logger)
	{
		_upload = upload;
		_logger = logger;
	}


	public bool Write(string document_path, PlaceholderReplacer placeholder_replacer)
	{
		// A null markup text becomes empty, so the replacer always receives a string.
		var markup_text = _upload.MarkupText ?? string.Empty;
		
		// Apply placeholders to markup text
		markup_text = placeholder_replacer.Replace(markup_text);

		var markup_font_name = _upload.MarkupFontName ?? string.Empty;
		// The font size is converted to double here, while the TIFF writer passes it through as
		// configured.
		var markup_font_size = Convert.ToDouble(_upload.MarkupFontSize);
		var markup_font_style = _upload.MarkupFontStyle;
		var markup_page = _upload.MarkupPage;
		var markup_justification = _upload.MarkupJustification;
		var markup_fore_colour = MarkupUtil.ForeColourAsSystemDrawingColor(_upload.MarkupForeColour);
		var markup_background_type = _upload.MarkupBackColour;

		// The replacer is passed along as well, besides its use on the text above.
		return PdfMarkup.Apply
		(
			document_path,
			markup_page,
			markup_text,
			markup_font_name,
			markup_font_size,
			markup_font_style,
			markup_fore_colour,
			markup_background_type,
			markup_justification,
			placeholder_replacer,
			_logger
		);
	}
}
