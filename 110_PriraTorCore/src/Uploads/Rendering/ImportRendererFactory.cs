/*
 * Builds an ImportRenderer whose handlers depend on the upload settings and the application
 * license. The image and PDF handlers share one TIFF save-options object and one page counter, and
 * SVG is always registered. Word, Excel, PowerPoint, CAD and zip handlers are added only with the
 * office capture license, and an email handler only with the email capture license. Handlers are
 * registered in this order: image, then zip, then document handlers, then email.
 */
using System.Collections.Generic;
using System.Linq;

using Microsoft.Extensions.Logging;

using Drarivan.ImagXpressSdk;

using PriraTor.Core.Common;
using PriraTor.Core.Documents.ImportRendering;
using PriraTor.Core.Documents.ImportRendering.Handlers;
using PriraTor.Drawing;
using PriraTor.Configuration.Models;

namespace PriraTor.Core.Uploads.Rendering;


/// <summary>
/// Utility class used to create an ImportRenderer instance using the specified upload configuration.
/// Supported import file extensions will be determined by the available render handler instances.
/// </summary>
public static class ImportRendererFactory
{
	public static ImportRenderer Create(UploadConfiguration upload, ApplicationLicense license, ILogger logger)
	{
        // TIFF is the output format for both image and PDF imports, using the colour, grayscale
        // and bitonal sets built from the upload.
        var image_save_options = Images.ImageDocumentRenderUtil.ImageSaveOptionsFromUpload(upload, ImageXFormat.Tiff);

        // Image import limits are fixed here at 0 to 600 DPI and 1 to 24 bits, rather than read
        // from the upload.
        var image_render_options = new ImageImportRenderOptions
        {
            MinResolution = new Dpi(0),
            MaxResolution = new Dpi(600),
            MinBitDepth = 1,
            MaxBitDepth = 24,
            SaveOptions = image_save_options
        };

        var pdf_render_options = new PdfImportRenderOptions
        {
            MinResolution = upload.PdfImportResolutionMin,
            MaxResolution = upload.PdfImportResolutionMax,
            ColourType = ImportRenderOptionsFactory.PdfColourTypeFromName(upload.ImportPdfColourConversion),
            SaveOptions = image_save_options
        };

        // One counter instance is given to both the image and PDF handlers.
        var page_count = new PageRenderCounter();

        List<IImportRenderHandler> handlers_1 = new()
        {
            new ImageImportRenderHandler(image_render_options, page_count, logger)
        };

        List<IImportRenderHandler> handlers_2 = new()
        {
            new PdfImportRenderHandler(pdf_render_options, page_count, logger),
            new SvgImportRenderHandler(new SvgImportRenderOptions { Resolution = new Dpi(200) }, logger),
        };

        var import_renderer = new ImportRenderer(logger);
        
        handlers_1.ForEach(ih => import_renderer.RegisterHandler(ih));

        // Build the import extensions wildcard pattern to use for offlining zip,
        // excluding any extensions supported above but not otherwise licensed.
        string[] supported_1 = handlers_1.SelectMany(ih => ih.SupportedFileTypes).Select(@extension => "*" + @extension).ToArray();

        // The zip handler needs both pattern lists, so it is created only inside this branch,
        // after the office handlers join handlers_2.
        if (license.LicensedForOfficeCapture)
        {
            var cad_options_office = ImportRenderOptionsFactory.CadImportRenderOptionsFromRenderProfile(null);
            var image_options_office = ImportRenderOptionsFactory.OfficeImportRenderOptionsFromRenderProfile(null);

            List<IImportRenderHandler> handlers_3 = new()
            {
                new WordImportRenderHandler(image_options_office, logger),
                new ExcelImportRenderHandler(image_options_office, logger),
                new PowerPointImportRenderHandler(image_options_office, logger),
                new CadImportRenderHandler(cad_options_office, logger)
            };

			// Adding the office handlers before supported_2 is computed puts their extensions in
			// the zip pattern list, and they are registered with PDF and SVG below.
			handlers_2.AddRange(handlers_3);

            // Build the import extensions wildcard pattern to use for offlining zip.
			string[] supported_2 = handlers_2.SelectMany(ih => ih.SupportedFileTypes).Select(@extension => "*" + @extension).ToArray();

            import_renderer.RegisterHandler( new ZipImportRenderHandler(ImportRenderOptionsFactory.ZipImportRenderOptionsFromRenderProfile(null, supported_1, supported_2), logger) );
        }

        // Document handlers register after zip and before email; without the office license this
        // is just PDF and SVG.
        handlers_2.ForEach(dh => import_renderer.RegisterHandler(dh));

        // The email pattern list covers every document handler registered above plus the email
        // types themselves. Image types are passed separately as supported_1, where each extension
        // is prefixed with "*", so ".tif" becomes "*.tif".
        if (license.LicensedForEmailCapture)
        {
            // Build the import extensions wildcard pattern to use for email handler.
            string[] supported = handlers_2
                                        .SelectMany(dh => dh.SupportedFileTypes)
                                        .Concat(EmailImportRenderHandler.SupportedFileTypes)
                                        .Select(@extension => "*" + @extension).ToArray();

            import_renderer.RegisterHandler(new EmailImportRenderHandler(ImportRenderOptionsFactory.EmailImportRenderOptionsFromRenderProfile(null, supported_1, supported, logger), logger));
        }

		return import_renderer;
	}
}
