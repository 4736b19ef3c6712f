/*
 * Renders a single source page to a file of the requested target type, using a route's image or
 * PDF settings. Render picks a renderer factory and render options for that type and creates a
 * ZoneRender folder under the application temp folder. It then hands the one page to
 * DocumentRenderer and copies that call's success and exception into the result. The factory is
 * disposed whenever it implements IDisposable, whether the render succeeds or throws.
 */
using PriraTor.Ocr;
using System;
using System.IO;
using System.Threading;
using Drarivan.ImagXpressSdk;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Common;
using PriraTor.Core.Documents.Renderers;
using PriraTor.Core.Documents.Renderers.Images;
using PriraTor.Core.Documents.Renderers.Pdfs;
using PriraTor.Core.Kfis.Imaging;
using PriraTor.Core.Routing.Rendering.Pdfs;
using PriraTor.Core.Routing.Rendering.Images;
using PriraTor.Core.Recognition;
using PriraTor.Core.Recognition.Text;
using PriraTor.Documents;
using PriraTor.Documents.Abstractions;
using PriraTor.Images.Drarivan;
using PriraTor.IO;
using PriraTor.Kfis.Models;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.Routing.Kfis
{
    public class ZoneImageRenderer : IZoneImageRenderer
    {
        private readonly RouteConfiguration _route;
        private readonly RouteRuleConfiguration _rule;
        private readonly CancellationToken _cancellationToken;
        private readonly IMemoryServices _memoryServices;
        private readonly ILogger _logger;

        public ZoneImageRenderer(RouteConfiguration route, RouteRuleConfiguration rule, CancellationToken cancellation_token, IMemoryServices memory_services, ILogger logger)
        {
            _route = route;
            _rule = rule;
            _cancellationToken = cancellation_token;
            _memoryServices = memory_services;
            _logger = logger;
        }

        /// <summary>
        /// pdf_metadata is invoked only for PDF targets. An unsupported type or a temp folder that
        /// cannot be created surfaces as an exception, not as a failed result.
        /// </summary>
        public ZoneImageRenderResult Render(
            IFilePageReference source_page, 
            PriraTorTargetFileTypes file_type,
            string target_file_path,
            AppContext app_context,
            ReplacePlaceholdersDelegate replace_placeholders,
            BatchSources batch_source,
            Func<PdfMetadata> pdf_metadata,
            Func<string> scan_settings_text,
            Func<string> enhance_settings_text
            )
        {
            string temp_folder = PathUtil.Combine(ApplicationInstance.TempFolder, "ZoneRender");

            // Declared outside the try so the finally can dispose it. It stays null for an
            // unsupported type, which the null-conditional dispose tolerates.
            IDocumentRendererFactory factory = null;
            try
            {
                IRenderOptions opts;
                switch (file_type)
                {
                    case PriraTorTargetFileTypes.Bmp:
                    case PriraTorTargetFileTypes.Jpg:
                    case PriraTorTargetFileTypes.Tif:
                    case PriraTorTargetFileTypes.Png:
                    case PriraTorTargetFileTypes.Gif:
                    case PriraTorTargetFileTypes.Pcx:
                        // All six raster types here have a mapping, so this conversion cannot
                        // throw in this branch; for example, Tif maps to Tiff.
                        ImageXFormat image_format = ImageXFormatFromFileType(file_type);

                        ImageSaveOptions image_save_opts = ImageDocumentRenderUtil.ImageSaveOptionsFromRoute(_route, image_format);
                        RenderPdfToImageOptions pdf_render_options = ImageDocumentRenderUtil.RenderPdfToImageOptionsFromRoute(_route);
                        RenderImageToImageOptions image_render_options = ImageDocumentRenderUtil.RenderImageToImageOptionsFromRoute(_route);
                        // The factory gets PDF-to-image and image-to-image options from the route,
                        // plus save options in the target format; the base options below request a
                        // single-page file in that format.
                        factory = new ImageDocumentRendererFactory(pdf_render_options, image_render_options, image_save_opts, _logger);
                        
                        // Base options
                        opts = new ImageDocumentRenderOptions()
                        {
                            DocumentFormat = image_format, MultiPage = false
                        };
                        break;
                    case PriraTorTargetFileTypes.Pdf:
                    case PriraTorTargetFileTypes.PdfTextSearchable:
                        {
                            PdfDocumentRenderOptions pdf_opts = PdfDocumentRenderUtil.PdfDocumentRenderOptionsFromRoute(_route, _rule, replace_placeholders.Invoke, pdf_metadata());

                            // Output is split into single pages. Text searchability is set on only
                            // for PdfTextSearchable, and plain Pdf explicitly turns it off
                            // whatever the route options held.
                            pdf_opts.OutputAsSinglePages = true;
                            pdf_opts.PageRenderOptions.TextSearchable = file_type == PriraTorTargetFileTypes.PdfTextSearchable;

                            // Page images inside the PDF are saved with the route's settings in
                            // BMP format, whatever the target type.
                            ImageSaveOptions pdf_image_save_opts = ImageDocumentRenderUtil.ImageSaveOptionsFromRoute(_route, ImageXFormat.Bmp);

                            IOcrImageOptimiser optimiser = NullOcrImageOptimiser.Instance;

                            // Alongside the null zone selector, word verifier and optimiser, the
                            // PDF factory takes OCR options from the route and rule and the
                            // route's ExtractPdfText flag.
                            factory = new MivozaPdfDocumentRendererFactory(
                                new NullManualOcrZoneSelector(), new NullOcrWordVerifier(), pdf_opts, OcrOptionsFactory.CreateRouteRuleOcrOptions(_route, _rule), _route.ExtractPdfText, null, null,
                                pdf_image_save_opts, optimiser, _memoryServices, _logger);
                            opts = pdf_opts;
                        }
                        break;
                    default:
                        // Any type other than the six raster and two PDF types ends here, before
                        // the temp folder is created.
                        throw new InvalidOperationException($"No renderer handler found for the file type '{file_type}'");
                }

                // The folder is created only after a factory exists, so a creation failure still
                // reaches the finally and disposes the factory.
                FileSystemResult dir_result = DirectoryUtil.Create(temp_folder, _logger);
                if (dir_result != FileSystemResult.Success)
                {
                    throw new DirectoryNotFoundException($"Unable to create directory '{temp_folder}'");
                }

                // This is set once after the switch, so both kinds of options share the same temp
                // folder.
                opts.TempBuildFolder = temp_folder;
                
                // Render using the document render engine as we can then build the zones regardless
                // if the image is single page or multi-page
                DocumentRenderResult result = DocumentRenderer.Render(new IFilePageReference[] { source_page }, target_file_path, factory, opts, _cancellationToken, _logger);
                
                return new ZoneImageRenderResult()
                {
                    Success = result.Success,
                    Exception = result.Exception
                };
            }
            finally
            {
                (factory as IDisposable)?.Dispose();
            }
        }

        
        /// <summary>
        /// Maps the six raster target types to their ImageXFormat, for example Jpg to Jpeg and Tif
        /// to Tiff; Pdf or any other type throws ArgumentException.
        /// </summary>
        public static ImageXFormat ImageXFormatFromFileType(PriraTorTargetFileTypes file_type)
        {
            switch (file_type)
            {
                case PriraTorTargetFileTypes.Jpg: return ImageXFormat.Jpeg;
                case PriraTorTargetFileTypes.Pcx: return ImageXFormat.Pcx;
                case PriraTorTargetFileTypes.Gif: return ImageXFormat.Gif;
                case PriraTorTargetFileTypes.Png: return ImageXFormat.Png;
                case PriraTorTargetFileTypes.Bmp: return ImageXFormat.Bmp;
                case PriraTorTargetFileTypes.Tif: return ImageXFormat.Tiff;
            }

            throw new ArgumentException($"{nameof(PriraTorTargetFileTypes)} of '{file_type}' has no supported {nameof(ImageXFormat)} mapping");
        }

        
    }
}
