/*
 * Reads the upload's markup settings, resolves placeholders in the markup text, and hands them
 * with the memory services to MarkupUtil.ApplyMarkupToTif, returning its boolean result. It
 * mirrors the PDF writer except for the target call and its argument order.
 */
using Microsoft.Extensions.Logging;

using PriraTor.Core.Abstractions;
using PriraTor.Core.Imaging.Annotations;
using PriraTor.Placeholders;
using PriraTor.Uploads.Markup;

using PriraTor.Configuration.Models;

namespace PriraTor.Core.Uploads.Markup;


public class TiffMarkupWriter : IMarkupWriter
{
	private readonly UploadConfiguration _upload;
	private readonly IMemoryServices _memoryServices;
	private readonly ILogger _logger;


	public TiffMarkupWriter(UploadConfiguration upload, IMemoryServices memory_services, ILogger logger)
	{
		_upload = upload;
		_memoryServices = memory_services;
		_logger = logger;
	}


	public bool Write(string document_path, PlaceholderReplacer placeholder_replacer)
	{
		var markup_text = _upload.MarkupText ?? string.Empty;
		
		// Apply placeholders to markup text
		markup_text = placeholder_replacer.Replace(markup_text);

		var markup_font_name = _upload.MarkupFontName ?? string.Empty;
		// The font size is passed as configured, without the double conversion the PDF writer
		// makes.
		var markup_font_size = _upload.MarkupFontSize;
		var markup_font_style = _upload.MarkupFontStyle;
		var markup_page = _upload.MarkupPage;
		var markup_justification = _upload.MarkupJustification;
		var markup_fore_colour = MarkupUtil.ForeColourAsSystemDrawingColor(_upload.MarkupForeColour);
		var markup_background_type = _upload.MarkupBackColour;

		// Here the page number comes after the background type, while PdfMarkup.Apply takes it
		// second, so keep each call's own order when editing.
		return MarkupUtil.ApplyMarkupToTif
		(
			document_path,
			markup_text,
			markup_font_name,
			markup_font_size,
			markup_font_style,
			markup_fore_colour,
			markup_background_type,
			markup_page,
			markup_justification,
			placeholder_replacer,
			_memoryServices,
			_logger
		);
	}
}
