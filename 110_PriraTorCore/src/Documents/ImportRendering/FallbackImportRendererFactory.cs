/*
 * Builds an ImportRenderer with default options (null render profiles) whose handler set depends
 * on the license. The image handler is registered first, and PDF and SVG handlers after it. When
 * office capture is licensed, a zip handler comes next, then Word, Excel, PowerPoint and CAD
 * handlers after PDF and SVG. An email handler is registered last when email capture is licensed.
 * The zip and email handlers get wildcard filters such as "*.pdf", built from the other handlers'
 * supported extensions, which tell them which contained files other handlers can take.
 */
using PriraTor.Core.Common;
using PriraTor.Core.Documents.ImportRendering.Handlers;
using PriraTor.Core.Documents.ImportRendering.Images;
using PriraTor.Drawing;

using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Documents.ImportRendering;

public static class FallbackImportRendererFactory
{
  public static ImportRenderer Create(ApplicationLicense license, ILogger logger)
  {
    var image_save_options = ImageDocumentRenderUtil.FallbackImageSaveOptions();
    var pdf_to_image_options = ImportRenderOptionsFactory.ImageImportRenderOptionsFromRenderProfile(null, image_save_options);
    var pdf_to_pdf_options = ImportRenderOptionsFactory.PdfImportRenderOptionsFromRenderProfile(null, image_save_options);
    // One PageRenderCounter instance is shared by the image and PDF handlers.
    var progress = new PageRenderCounter();

    var handlers = new List<IImportRenderHandler>
    {
      new ImageImportRenderHandler(pdf_to_image_options, progress, logger)
    };

    var dependant_handlers = new List<IImportRenderHandler>
    {
      new PdfImportRenderHandler(pdf_to_pdf_options, progress, logger),
      new SvgImportRenderHandler(new SvgImportRenderOptions { Resolution = new Dpi(200) }, logger)
    };

    var import_renderer = new ImportRenderer(logger);
    handlers.ForEach(ih => import_renderer.RegisterHandler(ih));

    // This filter covers only the image handler's extensions, because it is built before anything
    // else is added. It is passed as the first filter to both the zip and email handlers.
    var supported_file_filter = handlers
      .SelectMany(ih => ih.SupportedFileTypes)
      .Select(extension => $"*{extension}")
      .ToArray();

    if (license.LicensedForOfficeCapture)
    {
      var cad_settings = ImportRenderOptionsFactory.DefaultCadImportRenderOptions();
      var office_settings = ImportRenderOptionsFactory.OfficeImportRenderOptionsFromRenderProfile();

      var office_and_cad_handlers = new List<IImportRenderHandler>
      {
        new WordImportRenderHandler(office_settings, logger),
        new ExcelImportRenderHandler(office_settings, logger),
        new PowerPointImportRenderHandler(office_settings, logger),
        new CadImportRenderHandler(cad_settings, logger)
      };

      dependant_handlers.AddRange(office_and_cad_handlers);

      // The zip handler's second filter spans the PDF, SVG, office and CAD extensions.
      var supported_file_filter_with_dependant_handlers = dependant_handlers
        .SelectMany(dh => dh.SupportedFileTypes)
        .Select(extension => $"*{extension}")
        .ToArray();

      import_renderer.RegisterHandler(
        new ZipImportRenderHandler(
          ImportRenderOptionsFactory.ZipImportRenderOptionsFromRenderProfile(
            null,
            supported_file_filter,
            supported_file_filter_with_dependant_handlers),
          logger));
    }

    // Register handlers that depend upon other handlers registered
    dependant_handlers.ForEach(dh => import_renderer.RegisterHandler(dh));

    if (license.LicensedForEmailCapture)
    {
      // This filter is built from dependant_handlers plus the email types. It includes office and
      // CAD extensions only when office capture is licensed, since they join that list only then.
      var supported_file_filter_with_zip_and_dependant_handlers = dependant_handlers
        .SelectMany(dh => dh.SupportedFileTypes)
        .Concat(EmailImportRenderHandler.SupportedFileTypes)
        .Select(extension => $"*{extension}")
        .ToArray();

      import_renderer.RegisterHandler(
        new EmailImportRenderHandler(
          ImportRenderOptionsFactory.EmailImportRenderOptionsFromRenderProfile(
            null,
            supported_file_filter,
            supported_file_filter_with_zip_and_dependant_handlers,
            logger),
          logger));
    }

    return import_renderer;
  }
}
