/*
 * Rasterises each page of a PDF into its own single-page TIFF in the target folder and returns one
 * result per page, linking the one-based source page to its output file. Render loads the document
 * and charges its page count to the page render counter. It then works out a DPI range from
 * configuration or a per-import override. For each page, the details reader picks resolution and
 * colour, and the page is rasterised, forced to the expected bit depth, compressed, tagged and
 * saved. Cancellation and page-limit errors pass through; other failures are reported, logged and
 * wrapped in an ImportRenderException.
 */
using PriraTor.IO.Windows;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;

using Drarivan.ImagXpressSdk;

using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Core.Pdf;
using PriraTor.Documents.Abstractions;
using PriraTor.Drawing;
using PriraTor.Images.Drarivan;
using PriraTor.Images.Exif;
using PriraTor.Images.Exif.Drarivan;
using PriraTor.IO;
using PriraTor.Pdf;
using PriraTor.Pdf.Toolkits.Mivoza;

using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Documents.ImportRendering.Handlers;

public class PdfImportRenderHandler : IImportRenderHandler
{
    private readonly PdfImportRenderOptions _options;
    /// <summary>
    /// Receives the whole document's page count in one increment before the first page is rendered,
    /// rather than one count per page.
    /// </summary>
    private readonly PageRenderCounter _pageRenderCounter;
    private readonly ILogger _logger;

    public string[] SupportedFileTypes { get; } = [ ".pdf" ];
    /// <summary>
    /// Lookup lists for the handler interface; the MIME list accepts several alternative spellings
    /// of the PDF type besides application/pdf.
    /// </summary>
    public string[] SupportedMimeTypes { get; } = [
        "application/pdf",
        "application/x-pdf",
        "application/acrobat",
        "applications/vnd.pdf",
        "text/pdf",
        "text/x-pdf"
    ];

    public PdfImportRenderHandler( PdfImportRenderOptions options, PageRenderCounter page_render_counter, ILogger logger )
    {
        _options = options;
        _pageRenderCounter = page_render_counter;
        _logger = logger;
    }

    /// <summary>
    /// Not an iterator: every page is rendered and saved before this method returns, so errors
    /// surface at call time and the TIFF files exist even if the caller never enumerates the
    /// returned sequence.
    /// </summary>
    public IEnumerable<ImportRenderPageResult> Render( string source_path, ImportRenderOptions render_options, IItemProgressFactory item_progress_factory, CancellationToken cancellation_token )
    {
        try
        {
            // Declared outside the inner try so the finally block can dispose an image left over
            // when a page throws between rendering and its own dispose.
            ImageX? output_image = null;
            // One entry per saved page, pairing the source page with its written TIFF; the list is
            // only turned into results if every page succeeds.
            var mappings = new List<Mapping<IFilePageReference, IFilePageReference>>();

            // A single progress item covers the whole document and is completed below with a
            // success, cancel or failure message.
            using var progress = item_progress_factory.CreateItemProgress("Importing PDF ... Please Wait");

            try
            {
                // One ImagXpress instance serves every page's load, processing and save, and is
                // disposed when the inner try is left.
                using var imagex = new ImagXpressFactory( ExternalLicensingProxy.Instance ).Create();

                // The stream stays open until the inner try ends, which covers the rasterisation
                // of all pages.
                using var pdf_file_stream = File.OpenRead( source_path );
                var input_document = PdfFactory.LoadMivozaDocument( pdf_file_stream, _logger );

                // Check rendering limits
                _pageRenderCounter.IncrementBy( input_document.Pages.Count );

                // For example, a 3-page file gives StatusMax 4, and StatusValue reaches 3 after
                // the last page.
                progress.StatusMax = input_document.Pages.Count + 1; // +1 for the write

                // Set DPI limits
                int min_resolution = Math.Max( 0, _options.MinResolution );
                // Negative configured bounds are treated as 0; below, a 0 bound is skipped when a
                // fallback resolution is chosen, and a 0 minimum turns off fixed mode.
                int max_resolution = Math.Max( 0, _options.MaxResolution );

                // A positive horizontal override pins both bounds to that value, so every page
                // uses fixed mode; the override's vertical value is not read. A null override, or
                // one with a horizontal value of 0 or less, falls through to the configured range.
                if ( render_options.PdfRenderResolutionOverride?.Horizontal > 0 )
                {
                    min_resolution = render_options.PdfRenderResolutionOverride!.Horizontal;
                    max_resolution = render_options.PdfRenderResolutionOverride!.Horizontal;

                    _logger.LogInformation( $"PDF Import resolution set by import format to {min_resolution} dpi" );
                }
                else if ( min_resolution > 0 || max_resolution > 0 )
                {
                    if ( min_resolution == max_resolution )
                    {
                        _logger.LogInformation( $"PDF Import resolution set to {min_resolution} dpi" );
                    }
                    else
                    {
                        _logger.LogInformation( $"PDF Import resolution range set from {min_resolution} dpi to {max_resolution} dpi" );
                    }
                }

                // One options object is reused for every page: Resolution and ColourModel are
                // overwritten per page, while IncludeAnnotations stays on for all of them.
                var options = new RasteriseOptions
                {
                    IncludeAnnotations = true,
                    Resolution = new Dpi()
                };
                var min_limit = new Dpi( min_resolution );
                var max_limit = new Dpi( max_resolution );
                // The same min and max limits go to both the range limiter and the details reader,
                // which combines them with the configured colour type to decide each page's
                // resolution and colour.
                var range_limiter_factory = new PdfPageImportDpiRangeLimiterFactory( _logger, min_limit, max_limit );
                var range_limiter = range_limiter_factory.Create();
                var page_details_reader = new PdfPageDetailsReader( _logger, _options.ColourType, min_limit, max_limit, range_limiter );

                for ( var page_number = 0; page_number < input_document.Pages.Count; page_number++ )
                {
                    progress.StatusMessage = $"Importing page {page_number + 1} of {input_document.Pages.Count}";

                    var pdf_page = input_document.Pages[ page_number ];
                    var page_details = page_details_reader.Read( pdf_page, page_number );

                    // Fixed mode (min non-zero and equal to max) or a missing detected horizontal
                    // DPI picks min, else max, else 200. For example: min 150, max 300, detected 0
                    // gives 150; min 0, max 300, detected 0 gives 300; both 0 and detected 0 gives
                    // 200; min 150, max 300, detected 240 keeps 240.
                    if ( ( min_resolution != 0 && min_resolution == max_resolution ) || page_details.Resolution.Horizontal <= 0 )
                    {
                        // Resolution mode or detected not available so set resolution
                        if ( min_resolution > 0 )
                        {
                            options.Resolution.Horizontal = min_resolution;
                        }
                        else if ( max_resolution > 0 )
                        {
                            options.Resolution.Horizontal = max_resolution;
                        }
                        else
                        {
                            options.Resolution.Horizontal = 200;
                        }
                    }
                    else
                    {
                        options.Resolution.Horizontal = page_details.Resolution.Horizontal;
                    }

                    // The same rule applies to the vertical axis, decided on its own, so a page
                    // can use its detected value on one axis and a fallback on the other.
                    if ( ( min_resolution != 0 && min_resolution == max_resolution ) || page_details.Resolution.Vertical <= 0 )
                    {
                        // Resolution mode or detected not available so set resolution
                        if ( min_resolution > 0 )
                        {
                            options.Resolution.Vertical = min_resolution;
                        }
                        else if ( max_resolution > 0 )
                        {
                            options.Resolution.Vertical = max_resolution;
                        }
                        else
                        {
                            options.Resolution.Vertical = 200;
                        }
                    }
                    else
                    {
                        options.Resolution.Vertical = page_details.Resolution.Vertical;
                    }

                    // A colour value outside these three cases leaves ColourModel as it was for
                    // the previous page, or at the options object's initial value on the first
                    // page.
                    switch ( page_details.Colour )
                    {
                        case PdfColourTypes.Bitonal:
                            options.ColourModel = RasteriseColourModels.Bitonal;
                            break;
                        case PdfColourTypes.Colour:
                            options.ColourModel = RasteriseColourModels.Color;
                            break;
                        case PdfColourTypes.Grayscale:
                            options.ColourModel = RasteriseColourModels.Grayscale;
                            break;
                    }

                    if ( options.ColourModel == RasteriseColourModels.Bitonal )
                    {
                        // Bitonal is special since Drarivan imagex wrongly inverts pixels from System.Drawing.Bitmap, so render as tiff
                        // and let loading from file do the job
                        using var stream = new MemoryStream();

                        pdf_page.GetRasterizer().RasteriseToTiff( stream, options );

                        // The TIFF bytes are loaded from memory into an ImageX, so the bitonal
                        // path never goes through a Bitmap.
                        output_image = ImageX.FromByteArray( imagex, stream.GetBuffer(), 1 );
                    }
                    else
                    {
                        using var bitmap = pdf_page.GetRasterizer().RasteriseToArgbBitmap( options );

                        // Colour and grayscale pages go through an ARGB bitmap, which is disposed
                        // at the end of this block, after the ImageX has been built from it.
                        output_image = ImageX.FromBitmap( imagex, bitmap );
                    }

                    // Mivoza doesn't always render the resulting tif image as the correct bit depth, one black and white pixel added to the image somewhere can cause this
                    EnsureCorrectBitDepth( imagex, output_image!, options.ColourModel );

                    // An image with no pixel data counts as a render failure; the message uses the
                    // one-based page number, and the outer handler wraps it as an
                    // ImportRenderException.
                    if ( output_image == null || output_image.ImageXData == null )
                    {
                        throw new Exception( $"Failed to render pdf page {page_number + 1} as a tif image" );
                    }

                    var save_options = new SaveOptions
                                       {
                                           Format = ImageXFormat.Tiff
                                       };
                    // Each page is saved as a separate single-page TIFF, which is why the output
                    // reference below always points at page 1.
                    save_options.Tiff.MultiPage = false;

                    // EnsureCorrectBitDepth has already run, so these conversions act only if the
                    // depth is still wrong. Each case mainly picks the compression: Group 4 for 1
                    // bpp, JPEG for 24 bpp colour, and JPEG in grayscale mode for 8 bpp.
                    switch ( options.ColourModel )
                    {
                        case RasteriseColourModels.Bitonal:
                            if ( output_image.BitsPerPixel != 1 )
                            {
                                using var processor = new Processor( imagex, output_image );

                                processor.ColorDepth( 1, PaletteType.Optimized, DitherType.None );
                                // Don't reduce the colours here or the pdf will save with white text on a black background!
                            }

                            save_options.Tiff.Compression = Compression.Group4;

                            _logger.LogDebug( "Page processed as Bitonal" );
                            break;
                        case RasteriseColourModels.Color:
                            if ( output_image.BitsPerPixel != 24 )
                            {
                                using var processor = new Processor( imagex, output_image );

                                processor.ColorDepth( 24, PaletteType.Fixed, DitherType.None );
                            }

                            save_options.Tiff.Compression = Compression.Jpeg;

                            _logger.LogDebug( "Page processed as Colour" );
                            break;
                        case RasteriseColourModels.Grayscale:
                            if ( output_image.BitsPerPixel != 8 )
                            {
                                using var processor = new Processor( imagex, output_image );

                                processor.ColorDepth( 8, PaletteType.Halftone, DitherType.None );
                            }

                            save_options.Tiff.Compression = Compression.Jpeg;
                            save_options.Jpeg.Grayscale = true;

                            _logger.LogDebug( "Page processed as Grayscale" );
                            break;
                    }

                    // Now set the EXIF message to indicate that it was converted by us
                    var tag_writer = new ImageXTagWriter( output_image, _logger );

                    // Writes the local time, plus the application name with its major and minor
                    // version, into the image tags before saving.
                    tag_writer.UpdateTag( new DateTimeTagValueUpdateValidator( DateTime.Now ) );
                    tag_writer.UpdateTag( new SoftwareTagValueUpdateValidator( ApplicationInstance.ApplicationInfo.ApplicationName + " " + ApplicationInstance.ApplicationInfo.MajorAndMinorVersion ) );

                    // A fresh temp file name with a tif extension in the target folder, one per
                    // page.
                    var target_temp_path = PathUtil.GenerateTempFilePath( render_options.TargetFolderPath, "tif" );

                    output_image.Save( target_temp_path, save_options );

                    // Source page numbers are one-based: loop index 0 is recorded as page 1 of the
                    // PDF.
                    var input_reference = new FilePageReference( page_number + 1, source_path );
                    var output_reference = new FilePageReference( 1, target_temp_path ); // In this case we can always assume it's page 1 of the output 

                    mappings.Add( new Mapping<IFilePageReference, IFilePageReference>( input_reference, output_reference ) );

                    // The save is verified by checking that the file exists; a missing file aborts
                    // the whole import.
                    if ( !File.Exists( target_temp_path ) )
                    {
                        throw new FileNotFoundException( $"Target file not found after conversion: {target_temp_path}" );
                    }

                    progress.StatusValue = page_number + 1;

                    // Free the image from the temporary folder since it has been written to the target
                    output_image.Dispose();
                    output_image = null; // Set it to be null so the 'finally' will not dispose it again

                    // Cancellation is checked only after a page is saved, so at least one page is
                    // written before a cancel takes effect, and pages already saved stay on disk.
                    if ( progress.UserCancelled || cancellation_token.IsCancellationRequested )
                    {
                        progress.Complete( "Import PDF cancelled" );

                        throw new OperationCanceledException( $"PDF rendering of '{source_path}' cancelled" );
                    }
                }

                progress.Complete( "Import PDF completed" );
            }
            catch
            {
                // Runs for every exception from the loop, including the cancellation thrown above,
                // then rethrows it unchanged to the outer handlers.
                progress.Complete( "Import PDF failed" );

                throw;
            }
            finally
            {
                // Clean up
                if ( output_image != null )
                {
                    // Only reached with a non-null image when a page failed after rendering but
                    // before its normal dispose.
                    output_image.Dispose();
                    output_image = null;
                }
            }

            // Each result's source chain starts with only the PDF page; wrapping handlers append
            // their own original file to this list.
            return mappings.Select( mapping => new ImportRenderPageResult
                                               {
                                                   OutputFile = mapping.Target,
                                                   SourceDocumentChain = new List<ImportRenderSource>
                                                                         {
                                                                             new()
                                                                             {
                                                                                 SourceDocument = mapping.Source
                                                                             }
                                                                         }
                                               } );
        }
        catch ( Exception ex ) when ( ex is OperationCanceledException or PageRenderOverLimitException )
        {
            // Cancellation and page-limit exceptions are rethrown as they are, so callers can tell
            // them apart from render failures.
            throw;
        }
        catch ( Exception ex )
        {
            // Any other failure is sent to the application's error processing, logged, and wrapped
            // with the source path.
            ApplicationInstance.Errors.ProcessException( ex );

            _logger.LogError( "{ex}", ex );

            // Rethrow with more details
            throw new ImportRenderException( source_path, $"Failed to render '{source_path}'", ex );
        }
    }

    /// <summary>
    ///     Ensures the image is the correct bit depth, some cases where Mivoza doesn't render as expected
    ///     causing warnings in the result files
    /// </summary>
    /// <param name="imagex"></param>
    /// <param name="image"></param>
    /// <param name="colour_model"></param>
    private void EnsureCorrectBitDepth( ImagXpress imagex, ImageX image, RasteriseColourModels colour_model )
    {
        // Targets are 1 bpp for bitonal, 24 for colour and 8 for grayscale. For example, a bitonal
        // page that came back at 24 bpp is reduced to 1 bpp with a fixed palette and no dithering.
        // Any other model throws NotSupportedException, which Render wraps as an
        // ImportRenderException.
        switch ( colour_model )
        {
            case RasteriseColourModels.Bitonal:
                if ( image.BitsPerPixel != 1 )
                {
                    _logger.LogDebug( "Changing image colour depth to 1 BPP (Bitonal), was {OldBpp} BPP", image.BitsPerPixel );

                    using var processor = new Processor( imagex, image );

                    processor.ColorDepth( 1, PaletteType.Fixed, DitherType.None );
                }

                break;
            case RasteriseColourModels.Color:
                if ( image.BitsPerPixel != 24 )
                {
                    _logger.LogDebug( "Changing image colour depth to 24 BPP (Colour), was {OldBpp} BPP", image.BitsPerPixel );

                    using var processor = new Processor( imagex, image );

                    processor.ColorDepth( 24, PaletteType.Fixed, DitherType.None );
                }

                break;
            case RasteriseColourModels.Grayscale:
                if ( image.BitsPerPixel != 8 )
                {
                    _logger.LogDebug( "Changing image colour depth to 8 BPP (Grayscale), was {OldBpp} BPP", image.BitsPerPixel );

                    using var processor = new Processor( imagex, image );

                    processor.ColorDepth( 8, PaletteType.Halftone, DitherType.None );
                }

                break;
            default:
                throw new NotSupportedException( $"Rasterise colour model {colour_model} is not supported" );
        }
    }
}
