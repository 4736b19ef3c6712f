/*
 * Renders a list of page references into one output file of the requested type. The output type is
 * first mapped to one of three render engines. That engine's options and renderer factory are then
 * built from the route and rule settings. A temp build folder is created, and everything goes to
 * DocumentRenderer.Render. In finally, the factory is disposed and the temp folder deleted, so
 * both happen whether rendering returns or throws.
 */
using System.Collections.Generic;
using Drarivan.ImagXpressSdk;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Documents.Renderers;
using PriraTor.Core.Documents.Renderers.Images;
using PriraTor.Core.Documents.Renderers.Pdfs;
using PriraTor.Core.Documents.Renderers.Text;
using PriraTor.Core.Documents.Renderers.Text.Aspose;
using PriraTor.Core.Recognition;
using PriraTor.Core.Recognition.Text;
using PriraTor.Core.Routing.Rendering.Images;
using PriraTor.Core.Routing.Rendering.Pdfs;
using PriraTor.Documents;
using PriraTor.Documents.Abstractions;
using PriraTor.Drawing;
using PriraTor.Images.Drarivan;
using PriraTor.IO;
using PriraTor.Kfis.Models;
using PriraTor.Ocr;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Routing.Output;

    public class OutputDocumentRenderer
    {
        public DocumentRenderResult RenderDocument(
            IReadOnlyList<IFilePageReference> output_pages,
            FilePageReferenceDictionary<PdfRenderSourceDetails> pdf_render_source_details_map,
            IList<int> pdf_page_rotations,
            OutputFileTypes output_file_type,
            string output_file,
            RouteConfiguration route,
            RouteRuleConfiguration rule,
            IEventNotifier event_notifier,
            IItemProgressFactory item_progress_factory,
            Func<string, string> replace_placeholders,
            Func<PdfMetadata> pdf_metadata,
            CancellationToken cancellation_token,
            IMemoryServices memory_services,
            ILogger logger)
        {
            // Every call uses this same fixed "OutputRender" subfolder of the application temp
            // folder. It is deleted in finally at the end of each call.
            var temp_folder = PathUtil.Combine(ApplicationInstance.TempFolder, "OutputRender");
            // Declared outside try so that finally can dispose it. It stays null if the type
            // mapping throws, and the null-conditional dispose then does nothing.
            IDocumentRendererFactory? document_renderer_factory = null;

            try
            {
                IRenderOptions render_options;
                var render_engine = RenderEngines.None;

                // Groups output types by engine: tracker PDF, text-style formats produced through
                // OCR, and plain image formats. Any other type throws here, before any renderer or
                // folder is created.
                switch (output_file_type)
                {
                    case OutputFileTypes.Pdf_Tracker:
                        render_engine = RenderEngines.TrackerPdf;
                        break;
                    case OutputFileTypes.Txt_OCR:
                    case OutputFileTypes.Doc_Word:
                    case OutputFileTypes.Rtf_RichText:
                    case OutputFileTypes.Xls_Excel:
                    case OutputFileTypes.Ppt_PowerPoint:
                    case OutputFileTypes.Htm_HTML:
                        render_engine = RenderEngines.ImageGearText;
                        break;
                    case OutputFileTypes.Tif_TIFF:
                    case OutputFileTypes.Pdf_Image_PDF:
                    case OutputFileTypes.Png:
                    case OutputFileTypes.Jpg_JPG:
                    case OutputFileTypes.Gif:
                    case OutputFileTypes.Bmp_BMP:
                        render_engine = RenderEngines.ImagXpressImage;
                        break;
                    default:
                        throw new InvalidOperationException($"No renderer is registered for the output type '{output_file_type}' ({(int)output_file_type})");
                }

                switch (render_engine)
                {
                    case RenderEngines.ImagXpressImage:
                    {
                        // The image format is derived from the output type. The route supplies the
                        // save options and separate PDF-to-image and image-to-image conversion
                        // options.
                        var image_format = ImageDocumentRenderUtil.ImageXFormatFromOutputFileType(output_file_type);
                        var image_save_options = ImageDocumentRenderUtil.ImageSaveOptionsFromRoute(route, image_format);

                        var pdf_to_image_options = ImageDocumentRenderUtil.RenderPdfToImageOptionsFromRoute(route);
                        var image_to_image_options = ImageDocumentRenderUtil.RenderImageToImageOptionsFromRoute(route);

                        render_options = ImageDocumentRenderUtil.ImageDocumentRenderOptions(output_file_type);
                        document_renderer_factory = new ImageDocumentRendererFactory(pdf_to_image_options,
                            image_to_image_options, image_save_options, logger);
                        break;
                    }
                    case RenderEngines.TrackerPdf:
                    {
                        // Intermediate page images are saved as BMP. pdf_metadata is invoked once,
                        // here, while the render options are built. The options are cast back to
                        // PdfDocumentRenderOptions for the factory, so the cast throws
                        // InvalidCastException if PdfDocumentRenderOptionsFromRoute returns any
                        // other type.
                        var image_save_options = ImageDocumentRenderUtil.ImageSaveOptionsFromRoute(route, ImageXFormat.Bmp);
                        render_options = PdfDocumentRenderUtil.PdfDocumentRenderOptionsFromRoute(route, rule, replace_placeholders, pdf_metadata());
                        var image_optimiser = OcrImageOptimiserFactory.Instance.Create(route.UseImageCleanupForOcr);

                        // The PDF source details map and the page rotations go straight through to
                        // the PDF renderer factory.
                        document_renderer_factory = new MivozaPdfDocumentRendererFactory(
                            new NullManualOcrZoneSelector(), new NullOcrWordVerifier(),
                            (PdfDocumentRenderOptions) render_options,
                            OcrOptionsFactory.CreateRouteRuleOcrOptions(route, rule), route.ExtractPdfText,
                            pdf_render_source_details_map, pdf_page_rotations, image_save_options, image_optimiser, memory_services, logger);
                        break;
                    }
                    case RenderEngines.ImageGearText:
                    {
                    
                        // Text-style formats use two stages. Pages are first rendered into a
                        // searchable image-plus-text PDF, and the Aspose factory then converts
                        // that PDF into the target format.
                        var image_save_options = ImageDocumentRenderUtil.ImageSaveOptionsFromRoute(route, ImageXFormat.Bmp);

                        var render_pdf_options = new PdfPageRenderOptions
                        {
                            Format = PdfFormats.ImageText,
                            TextSearchable = true,
                            ImageFormat = PdfDocumentRenderUtil.PdfImageFormatFromRoute(route),
                            ResolutionMaximumLimit =
                                new Dpi
                                {
                                    Horizontal = route.OutputDensityH,
                                    Vertical = route.OutputDensityV
                                },
                            ResolutionMinimumLimit =
                                new Dpi
                                {
                                    Horizontal = route.OutputDensityH,
                                    Vertical = route.OutputDensityV
                                }
                        };

                        var pdf_options = new PdfDocumentRenderOptions {PageRenderOptions = render_pdf_options};
                        // The inner PDF options get the temp folder here, because the shared
                        // assignment further down only reaches the outer render_options.
                        pdf_options.TempBuildFolder = temp_folder;
                        var image_optimiser = OcrImageOptimiserFactory.Instance.Create(route.UseImageCleanupForOcr);

                        var pdf_renderer = new MivozaPdfDocumentRendererFactory(
                            new NullManualOcrZoneSelector(), new NullOcrWordVerifier(),
                            pdf_options,
                            OcrOptionsFactory.CreateRouteRuleOcrOptions(route, rule), route.ExtractPdfText,
                            pdf_render_source_details_map, pdf_page_rotations, image_save_options, image_optimiser, memory_services, logger);


                        // The outer options carry the progress factory and the event notifier for
                        // the text-conversion stage.
                        render_options = new PdfDocumentToTextFormatRenderOptions
                        {
                            ItemProgressFactory = item_progress_factory,
                            EventNotifier = event_notifier
                        };

                        document_renderer_factory =
                            new AsposeTextDocumentRendererFactory(logger, pdf_renderer, pdf_options);
                        break;
                    }
                    default:
                        throw new InvalidOperationException($"No renderer handler found for the output type '{output_file_type}' ({(int) output_file_type})");
                }

                // The folder is created only after the options are built, so an unsupported type
                // fails before the disk is touched. If creation fails, DirectoryNotFoundException
                // is thrown and finally still runs.
                if (DirectoryUtil.Create(temp_folder, logger) != FileSystemResult.Ok)
                {
                    throw new DirectoryNotFoundException($"Unable to create directory '{temp_folder}'");
                }

                render_options.TempBuildFolder = temp_folder;
                
                var render_result = DocumentRenderer.Render(output_pages, output_file, document_renderer_factory,
                    render_options, cancellation_token, logger);

                return render_result;
            }
            finally
            {
                (document_renderer_factory as IDisposable)?.Dispose();
                new DebugLoggedSafeDirectoryDeleter(logger).Delete(temp_folder);
            }
        }
    }
