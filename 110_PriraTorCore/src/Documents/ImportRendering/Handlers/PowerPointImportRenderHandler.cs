/*
 * Converts a presentation to a temporary PDF in the target folder with Aspose.Slides, then hands
 * that PDF to the next handler, which produces the page images. The next handler comes from the
 * render options' factory for the new PDF path. It receives a clone of the options with the PDF
 * resolution override set to the configured office resolution. Each result it yields gets the
 * original presentation appended to its source chain. Import, cancellation and page-limit errors
 * pass through; other failures are logged and wrapped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Aspose.Slides;
using Aspose.Slides.Export;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Documents.Abstractions;
using PriraTor.IO;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Documents.ImportRendering.Handlers;

public class PowerPointImportRenderHandler : IImportRenderHandler
{
	private readonly OfficeImportRenderOptions _options;
	private readonly ILogger _logger;

	public string[] SupportedFileTypes { get; } = [ ".odp", ".otp", ".ppt", ".pot", ".pps", ".pptx", ".potx", ".ppsx", ".pptm", ".potm", ".ppsm" ];
	public string[] SupportedMimeTypes { get; } = [
		"application/vnd.ms-powerpoint",
		"application/vnd.oasis.opendocument.presentation",
		"application/vnd.oasis.opendocument.presentation-template",
		"application/vnd.openxmlformats-officedocument.presentationml.presentation",
		"application/vnd.openxmlformats-officedocument.presentationml.template",
		"application/vnd.openxmlformats-officedocument.presentationml.slideshow",
		"application/vnd.ms-powerpoint.presentation.macroEnabled.12",
		"application/vnd.ms-powerpoint.template.macroEnabled.12",
		"application/vnd.ms-powerpoint.slideshow.macroEnabled.12"
	];

	public PowerPointImportRenderHandler( OfficeImportRenderOptions office_render_options, ILogger logger )
	{
		_options = office_render_options;
		_logger = logger;
	}

	public IEnumerable<ImportRenderPageResult> Render( string source_path, ImportRenderOptions render_options, IItemProgressFactory item_progress_factory, CancellationToken cancellation_token )
	{
		try
		{
			// The license is applied on every call, before the presentation is opened.
			new License().SetLicense( "Aspose.Total.lic" );

			_logger.LogInformation( "Opening PowerPoint file for rendering '" + source_path + "'" );

			var slide_deck = new Presentation( source_path );

			// Save the slides as a PDF
			var options = new PdfOptions()
			{
				Compliance = PdfCompliance.Pdf15
			};

			var new_pdf_path = PathUtil.GenerateTempFilePath( render_options.TargetFolderPath, "pdf" );

			_logger.LogInformation( "Rendering to: " + new_pdf_path );

			slide_deck.Save( new_pdf_path, SaveFormat.Pdf, options );

			// This handler calls an image handler to complete the import

			var next_handler = render_options.NextRenderHandler.Invoke( new_pdf_path );

			// Render to the PDF file so it can be split up into one or more pages
			var options_clone = render_options.Clone();

			// The override is set on the clone rather than on the caller's options object, so the
			// PDF step renders at the office resolution whenever its horizontal value is positive.
			options_clone.PdfRenderResolutionOverride = _options.Resolution;

			// Exceptions raised while the next handler's Render call runs are caught below, but
			// the source-chain append runs lazily, as the caller enumerates the results.
			return next_handler.Render( new_pdf_path, options_clone, item_progress_factory, cancellation_token )
							   .Select( render_result =>
										{
											// Page 0 refers to the whole original presentation,
											// not to one of its slides.
											render_result.SourceDocumentChain.Add( new ImportRenderSource
																				   {
																					   SourceDocument = new FilePageReference( 0, source_path )
																				   } );

											return render_result;
										} );
		}
		catch ( Exception ex ) when ( ex is ImportRenderException or OperationCanceledException or PageRenderOverLimitException )
		{
			throw;
		}
		catch ( Exception ex )
		{
			_logger.LogError( "{ex}", ex );

			// Rethrow with more details
			throw new ImportRenderException( source_path, $"Failed to render '{source_path}'", ex );
		}
	}
}
