/*
 * Places an SVG drawing on a single page of a new PDF 1.7 document, saves it as a temporary PDF in
 * the target folder, and passes that PDF to the next handler for rasterising. The next handler
 * receives a clone of the render options whose PDF resolution override is the configured SVG
 * resolution. Every returned result gets the SVG file appended to its source chain, so the chain
 * ends at the original file and not only at the intermediate PDF. Import, cancellation and
 * page-limit errors pass through; other failures are logged and wrapped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Pdf;
using PriraTor.Documents.Abstractions;
using PriraTor.IO;
using PriraTor.Pdf;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Documents.ImportRendering.Handlers;

public class SvgImportRenderHandler : IImportRenderHandler
{
    private readonly SvgImportRenderOptions _options;
    private readonly ILogger _logger;

    public string[] SupportedFileTypes { get; } = [ ".svg", ".svgz" ];
    public string[] SupportedMimeTypes { get; } = [ "image/svg+xml" ];

    public SvgImportRenderHandler( SvgImportRenderOptions options, ILogger logger )
    {
        _options = options;
        _logger = logger;
    }

    public IEnumerable<ImportRenderPageResult> Render( string source_path, ImportRenderOptions render_options, IItemProgressFactory item_progress_factory, CancellationToken cancellation_token )
    {
        try
        {
            var new_pdf_path = PathUtil.GenerateTempFilePath( render_options.TargetFolderPath, "pdf" );

            _logger.LogInformation( "Rendering to: " + new_pdf_path );

            var target_doc = PdfFactory.CreateMivozaDocument( PdfVersions.Pdf1Point7, _logger );
            // The page is 595 by 842 points, and the whole SVG is drawn on this one page.
            var target_page = target_doc.Pages.Add( new()
                                                    {
                                                        Size = new PdfSize( 595, 842 ),
                                                        Units = PdfUnits.Points
                                                    } );

            // The SVG stream is closed once the PDF has been saved.
            using ( var svg_file_stream = File.OpenRead( source_path ) )
            {
                // The drawing box starts 20 points in from the corner and is a square sized from
                // the page width: 595 − 40 = 555 points on each side, on a page 842 points tall.
                var page_rectangle = new PdfRectangle( 20, 20, target_page.Width - 40, target_page.Width - 40 );
                target_page.AddSvgDrawing( svg_file_stream, page_rectangle );
                target_doc.Save( new_pdf_path, null );
            }

            var next_handler = render_options.NextRenderHandler.Invoke( new_pdf_path );

            // Render to the PDF file so it can be split up into one or more pages
            var options_clone = render_options.Clone();

            // Set on the clone only, so the PDF step renders at the SVG resolution whenever its
            // horizontal value is positive.
            options_clone.PdfRenderResolutionOverride = _options.Resolution;


            // PDF rendering will output only PDF rendered pages (not the SVG file rendered), so we need to work around that
            // here to correct the source document
            return next_handler.Render( new_pdf_path, options_clone, item_progress_factory, cancellation_token )
                               .Select( r => ApplySourceDocument( r, source_path ) );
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

    /// <summary>
    /// Adds a page 0 reference naming the SVG file as a whole, and returns the same result object
    /// it was given.
    /// </summary>
    private ImportRenderPageResult ApplySourceDocument( ImportRenderPageResult render_result, string source_path )
    {
        render_result.SourceDocumentChain.Add( new ImportRenderSource
                                               {
                                                   SourceDocument = new FilePageReference( 0, source_path )
                                               } );

        return render_result;
    }
}
