/*
 * Builds the ImportRenderer for a route by registering format handlers according to the route's
 * unsupported-file action, its input render profiles and the application licence. When the action
 * is DoNothing, the renderer gets only a no-render fallback. Otherwise the image handler is
 * registered first. It is followed by a zip handler if office capture is licensed, then the PDF,
 * SVG and any office and CAD handlers, then an email handler if email capture is licensed, then an
 * optional command-line handler, and finally a fallback chosen by the action. The zip and email
 * handlers receive wildcard lists built from the other handlers' extensions, so those handlers
 * must exist first.
 */
using Drarivan.ImagXpressSdk;
using System.Collections.Generic;
using System.Linq;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Documents.ImportRendering;
using PriraTor.Core.Documents.ImportRendering.Handlers;
using PriraTor.Core.Routing.Rendering.Images;
using PriraTor.Drawing;
using PriraTor.Images.Drarivan;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Routing.Rendering
{
    public static class ImportRendererFactory
    {
        public static ImportRenderer Create(RouteConfiguration route, ApplicationLicense license, ILogger logger)
        {
            var import_renderer = new ImportRenderer(logger);

            if (route.ImportUnsupportedFileAction != UnsupportedFileActions.DoNothing)
            {
                // Image and PDF import both save with TIFF save options built from the route. A
                // route with no profile of a render type yields null from FirstOrDefault, and that
                // null is passed on to the options factory as it is.
                var im_save_options = ImageDocumentRenderUtil.ImageSaveOptionsFromRoute(route, ImageXFormat.Tiff);
                var input_tiff_render_profile = route.InputRenderProfiles.FirstOrDefault(rp => rp.RenderType == RenderTypes.Tiff);
                var im_import_options = ImportRenderOptionsFactory.ImageImportRenderOptionsFromRenderProfile(input_tiff_render_profile, im_save_options);

                var input_pdf_render_profile = route.InputRenderProfiles.FirstOrDefault(rp => rp.RenderType == RenderTypes.Pdf);
                var pdf_import_options = ImportRenderOptionsFactory.PdfImportRenderOptionsFromRenderProfile(input_pdf_render_profile, im_save_options);

                // One counter instance is given to both the image handler and the PDF handler, so
                // they share it. Its limit comes from the large document settings only when moving
                // batches with a high page count is enabled.
                var max_page_count = route.LargeDocumentHandling.MoveBatchesWithHighPageCount
                    ? new PageRenderCounter(route.LargeDocumentHandling.MoveBatchesWithPageCountLargerThan)
                    : new PageRenderCounter();

                var imageHandlers = new List<IImportRenderHandler>
                {
                    new ImageImportRenderHandler(im_import_options, max_page_count, logger)
                };

                var nonEmailHandlers = new List<IImportRenderHandler>
                {
                    new PdfImportRenderHandler(pdf_import_options, max_page_count, logger),
                    new SvgImportRenderHandler(new SvgImportRenderOptions
                    {
                        Resolution = new Dpi(200)
                    }, logger)
                };

                imageHandlers.ForEach(ih => import_renderer.RegisterHandler(ih));

                // Each extension gets a "*" prefix to form a wildcard, so ".tif" would become
                // "*.tif".
                var imageExtensions = imageHandlers
                    .SelectMany(ih => ih.SupportedFileTypes)
                    .Select(@extension => $"*{@extension}").ToArray();

                if (license.LicensedForOfficeCapture)
                {
                    var cad_render_profile = route.InputRenderProfiles.FirstOrDefault(rp => rp.RenderType == RenderTypes.Cad);
                    var cad_import_options = ImportRenderOptionsFactory.CadImportRenderOptionsFromRenderProfile(cad_render_profile);

                    var word_render_profile = route.InputRenderProfiles.FirstOrDefault(rp => rp.RenderType == RenderTypes.Word);
                    var word_import_options = ImportRenderOptionsFactory.OfficeImportRenderOptionsFromRenderProfile(word_render_profile);

                    var excel_render_profile = route.InputRenderProfiles.FirstOrDefault(rp => rp.RenderType == RenderTypes.Excel);
                    var excel_import_options = ImportRenderOptionsFactory.OfficeImportRenderOptionsFromRenderProfile(excel_render_profile);

                    var powerpoint_render_profile = route.InputRenderProfiles.FirstOrDefault(rp => rp.RenderType == RenderTypes.Powerpoint);
                    var powerpoint_import_options = ImportRenderOptionsFactory.OfficeImportRenderOptionsFromRenderProfile(powerpoint_render_profile);

                    var officeHandlers = new List<IImportRenderHandler>
                    {
                        new WordImportRenderHandler(word_import_options, logger),
                        new ExcelImportRenderHandler(excel_import_options, logger),
                        new PowerPointImportRenderHandler(powerpoint_import_options, logger),
                        new CadImportRenderHandler(cad_import_options, logger)
                    };

                    nonEmailHandlers.AddRange(officeHandlers);

                    // This list is read after the office handlers were added, so it covers PDF,
                    // SVG, office and CAD types but not image types, which the zip handler gets
                    // separately.
                    var officeExtensions = nonEmailHandlers
                        .SelectMany(dh => dh.SupportedFileTypes)
                        .Select(@extension => $"*{@extension}").ToArray();

                    // The zip handler is registered only with an office capture licence, and
                    // before the other non-image handlers.
                    import_renderer.RegisterHandler(new ZipImportRenderHandler(
                        ImportRenderOptionsFactory.ZipImportRenderOptionsFromRenderProfile(
                            route.InputRenderProfiles.FirstOrDefault(rp => rp.RenderType == RenderTypes.Zip),
                            imageExtensions,
                            officeExtensions),
                        logger));
                }

                // Without the office licence, this registers only the PDF and SVG handlers.
                nonEmailHandlers.ForEach(dh => import_renderer.RegisterHandler(dh));

                if (license.LicensedForEmailCapture)
                {
                    // The email handler is given every non-email type plus its own types, and
                    // separately the image types.
                    var all_handlers_extensions = nonEmailHandlers
                        .SelectMany(dh => dh.SupportedFileTypes).Concat(EmailImportRenderHandler.SupportedFileTypes);

                    var extensions = all_handlers_extensions
                        .Select(@extension => $"*{@extension}").ToArray();

                    import_renderer.RegisterHandler(
                        new EmailImportRenderHandler(
                            ImportRenderOptionsFactory.EmailImportRenderOptionsFromRenderProfile(
                                route.InputRenderProfiles.FirstOrDefault(rp => rp.RenderType == RenderTypes.Email),
                                imageExtensions, extensions, logger),
                            logger));
                }

                var commandLineRenderProfile =
                    route.InputRenderProfiles.FirstOrDefault(rp => rp.RenderType == RenderTypes.CommandLine);
                // The null-conditional guard also skips a route with no command-line profile. The
                // filter is split on semicolons, so "*.a;*.b" registers two patterns.
                if (!string.IsNullOrWhiteSpace(commandLineRenderProfile?.FileNameFilter))
                {
                    import_renderer.RegisterPatternMatchingHandler(
                        new CommandLineImportRenderHandler(
                            ImportRenderOptionsFactory.CommandLineImportRenderOptionsFromRenderProfile(
                                commandLineRenderProfile),
                            logger),
                        commandLineRenderProfile.FileNameFilter.Split(';')
                    );
                }

                if (route.ImportUnsupportedFileAction == UnsupportedFileActions.TreatAs)
                {
                    // TreatAs reuses an existing handler for the configured file type, and if no
                    // extension maps to it, no fallback is registered. Any action other than
                    // TreatAs or Copy also leaves the renderer with no fallback.
                    var extension = ImportRenderOptionsFactory.ExtensionFromFileType(route.TreatUnsupportedFilesAs);
                    if (extension != null)
                    {
                        import_renderer.RegisterFallbackExistingHandler(extension);
                    }
                }
                else if (route.ImportUnsupportedFileAction == UnsupportedFileActions.Copy)
                {
                    import_renderer.RegisterFallbackHandler(new NoRenderHandler(logger));
                }
            }
            else
            {
                import_renderer.RegisterFallbackHandler(new NoRenderHandler(logger));
            }

            return import_renderer;
        }
    }
}
