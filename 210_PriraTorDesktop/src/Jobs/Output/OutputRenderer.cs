/*
 * Renders a document's pages to one or more output files. The lower-cased profile extension picks
 * a render engine, and that engine's branch builds a renderer factory and render options from the
 * job configuration. DocumentRenderer.Render then does the work with progress listeners attached.
 * In multi-page mode every page goes into the first output file; otherwise page i goes alone into
 * output file i. A scratch folder under the application temp folder is created before rendering
 * and, together with the factory, torn down in the finally block whether rendering succeeds, fails
 * or throws.
 */
using Drarivan.ImagXpressSdk;
using PriraTor.Collections.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Documents.Renderers;
using PriraTor.Core.Documents.Renderers.Images;
using PriraTor.Core.Documents.Renderers.Pdfs;
using PriraTor.Core.Documents.Renderers.Text;
using PriraTor.Core.Recognition;
using PriraTor.Core.Recognition.Text;
using PriraTor.Desktop.Jobs.Rendering.Images;
using PriraTor.Desktop.Jobs.Rendering.Pdfs;
using PriraTor.Desktop.Recognition.Text;
using PriraTor.Documents.Abstractions;
using PriraTor.Drawing;
using PriraTor.IO;
using PriraTor.Ocr;
using PriraTor.Windows;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Jobs.Output
{
    internal class OutputRenderer
    {
        private readonly Core.Common.AppContext _appContext;

        private readonly IEventNotifier _eventNotifier;

        private readonly IItemProgressFactory _itemProgressFactory;

        private readonly IMemoryServices _memoryServices;

        private readonly ILogger _logger;

        /// <summary>
        /// Only stores its dependencies; they are handed on to the OCR helpers and renderer
        /// factories created on each call.
        /// </summary>
        public OutputRenderer(Core.Common.AppContext app_context, IEventNotifier event_notifier, IItemProgressFactory item_progress_factory, IMemoryServices memory_services, ILogger logger)
        {
            _appContext = app_context;
            _eventNotifier = event_notifier;
            _itemProgressFactory = item_progress_factory;
            _memoryServices = memory_services;
            _logger = logger;
        }

        public DocumentRenderResult[] RenderDocument(RenderDocumentOptions options)
        {
            // The subfolder name is fixed, so every call uses the same path; the folder is created
            // only after an engine has been set up.
            var temp_folder = PathUtil.Combine(ApplicationInstance.TempFolder, "OutputRender");

            // Declared outside the try so the finally block can dispose it; it stays null if
            // engine selection throws, and the null-conditional dispose then does nothing.
            IDocumentRendererFactory? renderer_factory = null;

            try
            {
                RenderEngines rend;

                // Matching is case-insensitive, so "PDF" and "pdf" both choose
                // RenderEngines.PdfDocument; an extension outside the three lists throws before
                // any factory or folder is created.
                switch (options.ProfileType.ToLowerInvariant())
                {
                    case "pdf":
                        rend = RenderEngines.PdfDocument;
                        break;
                    case "txt" or "rtf" or "xls" or "doc" or "xlsx" or "docx":
                        rend = RenderEngines.AsposeDocument;
                        break;
                    case "tif" or "gif" or "bmp" or "jpg" or "jp2" or "png":
                        rend = RenderEngines.ImageDocument;
                        break;
                    default:
                        throw new InvalidOperationException("No renderer is registered for the output type '" + options.ProfileType + "'");
                }

                IRenderOptions render_options;

                switch (rend)
                {
                    case RenderEngines.ImageDocument:
                        {
                            var output_format = ImageDocumentRenderUtil.ImageXFormatFromExtension(options.ProfileType);

                            var rendered_image_save_options = ImageDocumentRenderUtil.ImageSaveOptionsFromJob(options.JobConfiguration, output_format);
                            var image_pdf_options = ImageDocumentRenderUtil.RenderPdfToImageOptionsFromJob(options.JobConfiguration);
                            var replacement_image_options = ImageDocumentRenderUtil.RenderImageToImageOptionsFromJob(options.JobConfiguration);

                            // Only the format and the multi-page flag go into these options; the
                            // PDF-to-image, image-to-image and save settings travel inside the
                            // factory instead.
                            render_options = new ImageDocumentRenderOptions
                            {
                                DocumentFormat = output_format,
                                MultiPage = options.MultiPage
                            };

                            renderer_factory = new ImageDocumentRendererFactory(image_pdf_options, replacement_image_options, rendered_image_save_options, _logger);
                        }
                        break;
                    case RenderEngines.PdfDocument:
                        {
                            // Image save settings for this engine are fixed to TIFF, with the
                            // remaining settings taken from the job.
                            var image_save_options = ImageDocumentRenderUtil.ImageSaveOptionsFromJob(options.JobConfiguration, ImageXFormat.Tiff);

                            // The cast when building the factory below relies on this helper
                            // returning a PdfDocumentRenderOptions; any other type would throw
                            // InvalidCastException.
                            render_options = PdfDocumentRenderUtil.PdfDocumentRenderOptionsFromJob(options.JobConfiguration, options.ReplacePlaceholders, options.BatchSource, options.PdfMetadata(), options.ScanSettingsText, options.EnhanceSettingsText);

                            var ocr_image_optimiser = OcrImageOptimiserFactory.Instance.Create(options.JobConfiguration.UseImageCleanupForOcr);

                            // Both OCR helpers get SimpleNativeWindow.NoWindow() as their owner,
                            // not a caller-supplied window.
                            var manual_ocr_zone_selector = new ManualOcrZoneSelector(SimpleNativeWindow.NoWindow(), _appContext, _eventNotifier, _itemProgressFactory, _memoryServices, _logger);
                            var ocr_word_verifier = new OcrWordVerifier(SimpleNativeWindow.NoWindow(), _appContext, _logger);

                            var ocr_options = OcrOptionsFactory.CreateJobOcrOptions(options.JobConfiguration);

                            renderer_factory = new MivozaPdfDocumentRendererFactory(
                                manual_ocr_zone_selector,
                                ocr_word_verifier,
                                (PdfDocumentRenderOptions)render_options,
                                ocr_options,
                                options.JobConfiguration.ExtractPdfText,
                                options.PdfRenderSourceDetailsMap,
                                options.PdfPageRotations,
                                image_save_options,
                                ocr_image_optimiser,
                                _memoryServices,
                                _logger
                            );
                        }
                        break;
                    case RenderEngines.AsposeDocument:
                        {
                            var image_save_options = ImageDocumentRenderUtil.ImageSaveOptionsFromJob(options.JobConfiguration, ImageXFormat.Tiff);

                            // Minimum and maximum resolution are both set to the job's output
                            // density, so the allowed range collapses to one value, for example
                            // 300 by 300 for a job with both densities at 300.
                            var rendered_page_format_options = new PdfPageRenderOptions()
                            {
                                Format = PdfFormats.PdfCompressed,
                                TextSearchable = true,
                                ImageFormat = PdfDocumentRenderUtil.PdfImageFormatFromJob(options.JobConfiguration),
                                ResolutionMaximumLimit = new Dpi
                                {
                                    Horizontal = options.JobConfiguration.OutputDensityH,
                                    Vertical = options.JobConfiguration.OutputDensityV
                                },
                                ResolutionMinimumLimit = new Dpi
                                {
                                    Horizontal = options.JobConfiguration.OutputDensityH,
                                    Vertical = options.JobConfiguration.OutputDensityV
                                }
                            };

                            // This nested PDF options object gets temp_folder here because it goes
                            // into the inner factory; the assignment after the switch reaches only
                            // the outer render_options.
                            var pdf_render_options = new PdfDocumentRenderOptions
                            {
                                PageRenderOptions = rendered_page_format_options,
                                TempBuildFolder = temp_folder
                            };

                            var ocr_image_optimiser = OcrImageOptimiserFactory.Instance.Create(options.JobConfiguration.UseImageCleanupForOcr);

                            var manual_ocr_zone_selector = new ManualOcrZoneSelector(SimpleNativeWindow.NoWindow(), _appContext, _eventNotifier, _itemProgressFactory, _memoryServices, _logger);
                            var ocr_word_verifier = new OcrWordVerifier(SimpleNativeWindow.NoWindow(), _appContext, _logger);

                            // This inner PDF factory is not stored in renderer_factory, so the
                            // finally block disposes only the outer factory directly.
                            var mivoza_pdf_renderer = new MivozaPdfDocumentRendererFactory(
                                manual_ocr_zone_selector,
                                ocr_word_verifier,
                                pdf_render_options,
                                OcrOptionsFactory.CreateJobOcrOptions(options.JobConfiguration),
                                options.JobConfiguration.ExtractPdfText,
                                options.PdfRenderSourceDetailsMap,
                                options.PdfPageRotations,
                                image_save_options,
                                ocr_image_optimiser,
                                _memoryServices,
                                _logger
                            );

                            // For this engine the options passed to DocumentRenderer are
                            // text-format options carrying progress and notification services,
                            // while the PDF options above reach rendering through the factory.
                            render_options = new PdfDocumentToTextFormatRenderOptions
                            {
                                ItemProgressFactory = _itemProgressFactory,
                                EventNotifier = _eventNotifier
                            };
                            
                            renderer_factory = new AsposeTextDocumentRendererFactory(_logger, mivoza_pdf_renderer, pdf_render_options);
                        }
                        break;
                    default:
                        throw new InvalidOperationException("No renderer handler found for the output type '" + options.ProfileType + "'");
                }

                // If creating the folder fails, this throws, and the finally block still disposes
                // the factory that has already been built.
                if (DirectoryUtil.Create(temp_folder, _logger) != FileSystemResult.Success)
                    throw new DirectoryNotFoundException("Unable to create directory '" + temp_folder + "'");

                // Set after the switch so that every engine's top-level options use the same
                // scratch folder.
                render_options.TempBuildFolder = temp_folder;

                var page_count = options.OutputPages.Count;

                // The page listener is sized to the total page count, and one instance is shared
                // by all single-page renders; both listeners are disposed when the try block ends,
                // before the finally block runs.
                using var page_render_listener = new ProgressPageRenderListener(_itemProgressFactory, page_count);
                using var document_build_listener = new ProgressDocumentBuilderListener(_itemProgressFactory);

                if (options.MultiPage)
                {
                    // All pages go into the first output file, so OutputFiles must hold at least
                    // one entry or First throws; any further output files are ignored.
                    return
                        [
                            DocumentRenderer.Render(options.OutputPages, options.OutputFiles.First(), renderer_factory,
                                render_options, CancellationToken.None, _logger, null, page_render_listener,
                                document_build_listener)
                        ];
                }

                // Wraps each page in its own one-element array, so pages [p0, p1, p2] become
                // [[p0], [p1], [p2]].
                var single_pages = options.OutputPages.Select(page => (IFilePageReference[])[page]).ToArray();

                // Output file i receives page i, so there must be at least as many pages as output
                // files or indexing single_pages throws, and surplus pages are not rendered. The
                // TakeUntil predicate marks the first unsuccessful result as the stopping point,
                // and ToArray forces all rendering to finish before the listeners, factory and
                // scratch folder are torn down.
                return Enumerable.Range(0, options.OutputFiles.Length)
                    .Select(i => DocumentRenderer.Render(single_pages[i], options.OutputFiles[i], renderer_factory,
                                 render_options,
                                 CancellationToken.None, _logger, null, page_render_listener,
                                 document_build_listener))
                    .TakeUntil(page_result => !page_result.Success)
                    .ToArray();
            }
            finally
            {
                (renderer_factory as IDisposable)?.Dispose();

                // Deletion of the scratch folder is attempted on every path, including when
                // rendering throws.
                var directory_cleaner = new DebugLoggedSafeDirectoryDeleter(_logger);
                directory_cleaner.Delete(temp_folder);
            }
        }
    }
}
