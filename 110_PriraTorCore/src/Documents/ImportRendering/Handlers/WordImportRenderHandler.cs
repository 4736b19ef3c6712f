/*
 * Converts word-processing, text, CSV and HTML files to a temporary PDF with Aspose.Words and
 * passes it to the next handler for page images. The load format is chosen from the file
 * extension. For Doc, Docx and Docm files, a configured option can reject all tracked revisions
 * and hide comments before saving. The next handler receives cloned options with the PDF
 * resolution override set to the office resolution, and each returned result gets the original
 * file appended to its source chain. Import, cancellation and page-limit errors pass through;
 * other failures are logged and wrapped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

using Aspose.Words.Layout;
using Aspose.Words;

using PriraTor.Core.Abstractions.Progress;
using PriraTor.Documents.Abstractions;
using PriraTor.IO;

using Microsoft.Extensions.Logging;
using Aspose.Words.Loading;
using Aspose.Words.Saving;

namespace PriraTor.Core.Documents.ImportRendering.Handlers;

public class WordImportRenderHandler : IImportRenderHandler
{
    private readonly OfficeImportRenderOptions _options;
    private readonly ILogger _logger;

    public string[] SupportedFileTypes { get; } = [ ".doc", ".dot", ".docx", ".dotx", ".docm", ".dotm", ".txt", ".rtf", ".csv", ".htm", ".html", ".odt", ".ott" ];
    public string[] SupportedMimeTypes { get; } = [
        "application/msword",
        "application/vnd.oasis.opendocument.text",
        "application/vnd.oasis.opendocument.text-template",
        "application/vnd.openxmlformats-officedocument.wordprocessingml.document",
        "application/vnd.openxmlformats-officedocument.wordprocessingml.template",
        "application/vnd.ms-word.document.macroEnabled.12",
        "application/vnd.ms-word.template.macroEnabled.12",
        "application/rtf",
        "text/plain",
        "text/csv",
        "text/html"
    ];

    public WordImportRenderHandler( OfficeImportRenderOptions office_render_options, ILogger logger )
    {
        _options = office_render_options;
        _logger = logger;
    }

    public IEnumerable<ImportRenderPageResult> Render( string source_path, ImportRenderOptions render_options, IItemProgressFactory item_progress_factory, CancellationToken cancellation_token )
    {
        try
        {
            // The license is applied on every call, before the document is loaded.
            new License().SetLicense( "Aspose.Total.lic" );

            var load_format = DetermineLoadFormat( source_path );

            _logger.LogInformation( "Opening Word file for rendering '" + source_path + "'" );

            // The format comes from the extension instead of the file contents; unknown extensions
            // map to Auto, which leaves format detection to the library.
            var document = new Document( source_path, new LoadOptions
                                                       {
                                                           LoadFormat = load_format
                                                       } );

            // Both the setting and the format must allow it: a .dotx or .odt file keeps its
            // revisions and comments even when the setting is on.
            if ( _options.RemoveDocumentTrackingChanges && FormatSupportsTrackingChanges( load_format ) )
            {
                RemoveDocumentTrackingChanges( document );
            }

            // Save the document as a PDF
            var tiff_options = new PdfSaveOptions();
            var new_pdf_path = PathUtil.GenerateTempFilePath( render_options.TargetFolderPath, "pdf" );

            _logger.LogInformation( "Rendering to: " + new_pdf_path );

            // Saved with default PdfSaveOptions to a fresh temp path in the target folder.
            document.Save( new_pdf_path, tiff_options );

            // This handler calls an image handler to complete the import

            var next_handler = render_options.NextRenderHandler.Invoke( new_pdf_path );

            // Render to the PDF file so it can be split up into one or more pages
            var options = render_options.Clone();

            // Set on the clone rather than on the caller's options object.
            options.PdfRenderResolutionOverride = _options.Resolution;

            // The page 0 reference to the original file is appended lazily, while the caller
            // enumerates the results.
            return next_handler.Render( new_pdf_path, options, item_progress_factory, cancellation_token )
                               .Select( render_result =>
                                        {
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

    /// <summary>
    /// Only the three non-template Word document formats return true; templates (Dot, Dotx, Dotm),
    /// Auto and every other format return false.
    /// </summary>
    private static bool FormatSupportsTrackingChanges( LoadFormat format )
    {
        return format switch
               {
                   LoadFormat.Doc => true,
                   LoadFormat.Docx => true,
                   LoadFormat.Docm => true,
                   _ => false
               };
    }

    /// <summary>
    /// Rejecting all revisions undoes tracked insertions and deletions and restores the text they
    /// changed. Comments are then hidden through the layout options, so they stay in the document
    /// but are not shown in the rendered output.
    /// </summary>
    private static void RemoveDocumentTrackingChanges( Document document )
    {
        // Remove track changes by rejecting (rewind the change)
        if ( document.HasRevisions )
        {
            document.Revisions.RejectAll();
        }

        // Hide comments
        document.LayoutOptions.CommentDisplayMode = CommentDisplayMode.Hide;
    }

    /// <summary>
    /// Matching is case-insensitive via ToLowerInvariant, and the extension includes its dot. For
    /// example, 'Report.DOCX' gives Docx, 'data.csv' hits the default and gives Auto, and a path
    /// with no extension yields an empty string, which also gives Auto.
    /// </summary>
    private static LoadFormat DetermineLoadFormat( string file_path )
    {
        switch ( Path.GetExtension( file_path ).ToLowerInvariant() )
        {
            case ".doc":
                return LoadFormat.Doc;
            case ".docm":
                return LoadFormat.Docm;
            case ".docx":
                return LoadFormat.Docx;
            case ".dot":
                return LoadFormat.Dot;
            case ".dotm":
                return LoadFormat.Dotm;
            case ".dotx":
                return LoadFormat.Dotx;
            case ".html":
                return LoadFormat.Html;
            case ".htm":
                return LoadFormat.Html;
            case ".mht":
                return LoadFormat.Mhtml;
            case ".mhtml":
                return LoadFormat.Mhtml;
            case ".odt":
                return LoadFormat.Odt;
            case ".ott":
                return LoadFormat.Ott;
            case ".rtf":
                return LoadFormat.Rtf;
            case ".txt":
                return LoadFormat.Text;
            default:
                return LoadFormat.Auto;
        }
    }
}
