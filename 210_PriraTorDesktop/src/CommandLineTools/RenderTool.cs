/*
 * Converts one source file into a PDF or a multi-page TIFF for command-line use. RenderFile checks
 * the arguments, then gets an import renderer from CreateImportRenderer, whose set of handlers
 * depends on the licence flags. It imports the source into intermediate files in a temp input
 * folder, then passes those files to a renderer factory chosen by target type, which writes the
 * target path. Both temp folders sit under the application temp folder and are deleted in finally
 * blocks. Exceptions inside RenderFile are logged and reported as a false result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Drarivan.ImagXpressSdk;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Core.Documents;
using PriraTor.Core.Documents.ImportRendering;
using PriraTor.Core.Documents.ImportRendering.Handlers;
using PriraTor.Core.Documents.ImportRendering.Images;
using PriraTor.Core.Documents.Renderers;
using PriraTor.Core.Documents.Renderers.Images;
using PriraTor.Core.Documents.Renderers.Pdfs;
using PriraTor.Core.Pdf;
using PriraTor.Core.Recognition.Text;
using PriraTor.Core.Tools;
using PriraTor.Documents;
using PriraTor.Drawing;
using PriraTor.Images.Drarivan;
using PriraTor.IO;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.CommandLineTools;

/// <summary>
/// Tool for rendering PDF, TIF files from a range of source file types
/// </summary>
internal class RenderTool
{
    /// <summary>
    /// Passed on only to the PDF renderer factory; the TIFF path and the import handlers do not use
    /// it.
    /// </summary>
    private readonly IMemoryServices _memoryServices;
    /// <summary>
    /// Shared with every import handler, both renderer factories and the temp-folder deleters, so
    /// all of their messages go to one log.
    /// </summary>
    private readonly ILogger _logger;

    public RenderTool(IMemoryServices memory_services, ILogger logger)
    {
        _memoryServices = memory_services;
        _logger = logger;
    }

    /// <summary>
    /// Render a source file to a target render file type
    /// </summary>
    /// <param name="args">Options for render operation</param>
    /// <param name="app_context">Application context</param>
    /// <param name="item_progress_factory">Item progress factory</param>
    /// <returns>Returns true if documents can be rendered to target file type, otherwise false</returns>
    public bool RenderFile(RenderFileArguments args, AppContext app_context, IItemProgressFactory item_progress_factory)
    {
        // temporary folders
        var temp_input_folder_path = PathUtil.Combine([ApplicationInstance.TempFolder, "tools_import_render"]);
        // Only created later, once import has produced results; the input folder above is where
        // the import step writes its files.
        var temp_output_folder_path = PathUtil.Combine([ApplicationInstance.TempFolder, "tools_output_render"]);

        // Any exception in here is logged and turned into false, and the finally below removes the
        // input folder even after an early validation return.
        try
        {
            _logger.LogInformation("Starting RenderFileToTargetType");
            
            // normalize extension name
            var render_file_extension = !string.IsNullOrEmpty(args.RenderType)
                ? args.RenderType.ToUpper()
                : "PDF";

            // check output file type is supported
            if (!new[] { "PDF", "TIF", "TIFF" }.Contains(render_file_extension))
            {
                // The type is upper-cased first, so "tif" and "tiff" pass while "jpg" ends here; a
                // null or empty RenderType has already become "PDF".
                _logger.LogWarning("Render file type '{render_type:l}' is not supported", render_file_extension);
                return false;
            }

            // The source path is read below for file size and creation time, so it must be present
            // before the import step starts.
            if (string.IsNullOrEmpty(args.SourceFile))
            {
                _logger.LogWarning("Render file source path is missing");
                return false;
            }

            if (string.IsNullOrEmpty(args.TargetFile))
            {
                _logger.LogWarning("Render file target path is missing");
                return false;
            }

            //
            // import
            //

            // create import renderer
            var import_renderer = CreateImportRenderer(args, app_context.License);

            // Import writes its output files into the temp input folder; those files stay there
            // until the outer finally deletes the folder, after the final document is built.
            var import_render_options = new ImportRenderOptions
            {
                TargetFolderPath = temp_input_folder_path
            };

            var input_document = new InputDocument
            {
                SourceFile = SourceFile.CreateNew(new SourceDetailsFileSystem
                {
                    OriginalLocation = args.SourceFile
                }, FileSources.File, FileUtil.GetFileSize(args.SourceFile), FileUtil.GetCreationDateTime(args.SourceFile), null)
            };

            // Runs synchronously with no way to cancel; a null or empty result skips rendering and
            // returns false without creating the output folder.
            var import_render_results = import_renderer
                .RenderDocument(input_document, import_render_options, false, item_progress_factory, CancellationToken.None);

            // cancel handler may error out on nulls passed for the render results
            if (import_render_results != null && import_render_results.Any())
            {

                //
                // render
                // 

                IDocumentRendererFactory document_renderer_factory = null;

                // This inner finally disposes the factory and clears the output folder even when
                // rendering throws; the exception then continues to the outer catch.
                try
                {
                    // saver options
                    var image_save_options = new ImageSaveOptions
                    {
                        BitonalSaveOptions = new SaveOptions
                        {
                            Tiff =
                            {
                                Compression = Compression.Group4Fax
                            }
                        }, GrayscaleSaveOptions = new SaveOptions
                        {
                            Tiff =
                            {
                                Compression = Compression.Lzw
                            },
                            Jpeg =
                            {
                                Grayscale = true
                            }
                        },
                        ColourSaveOptions = new SaveOptions
                        {
                            Tiff =
                            {
                                Compression = Compression.Lzw
                            }
                        }
                    };

                    // render options use settings from image saving
                    IRenderOptions render_options;

                    // Both branches share image_save_options from above, so bitonal TIFF pages use
                    // Group 4 fax compression and grayscale or colour pages use LZW.
                    switch (render_file_extension)
                    {
                        case "PDF":
                            // PDF output is built from page images at JPEG quality 75, with
                            // resolution limits on both axes taken from the arguments; for
                            // example, MinResolution 200 and MaxResolution 300 give 200x200 and
                            // 300x300 limits.
                            render_options = new PdfDocumentRenderOptions
                            {
                                Keywords = new List<string>(),
                                PageRenderOptions = new PdfPageRenderOptions
                                {
                                    Format = PdfFormats.Image,
                                    ImageFormat = new PdfImageFormat
                                    {
                                        JpegQuality = 75
                                    },
                                    ResolutionMinimumLimit = new Dpi
                                    {
                                        Horizontal = args.MinResolution,
                                        Vertical = args.MinResolution
                                    },
                                    ResolutionMaximumLimit = new Dpi
                                    {
                                        Horizontal = args.MaxResolution,
                                        Vertical = args.MaxResolution
                                    }
                                }
                            };

                            // Text extraction runs with ExtractPdfTextModes.DisableOCR and null
                            // zone selector, word verifier and image optimiser. The cast holds
                            // because render_options was just assigned a PdfDocumentRenderOptions.
                            document_renderer_factory = new MivozaPdfDocumentRendererFactory(new NullManualOcrZoneSelector(), new NullOcrWordVerifier(),
                                (PdfDocumentRenderOptions)render_options,
                                PriraTorOcrOptions.Default(),
                                ExtractPdfTextModes.DisableOCR, null,
                                null, image_save_options, NullOcrImageOptimiser.Instance, _memoryServices, _logger);

                            break;

                        // Both spellings fall through to the same branch, so each produces a TIFF
                        // file.
                        case "TIF":
                        case "TIFF":
                            var image_document_format = ImageXFormat.Tiff;

                            // Settings for rasterising PDF input pages, with the colour type
                            // chosen automatically and the same resolution limits as the other
                            // options.
                            var render_pdf_to_image_options = new RenderPdfToImageOptions
                            {
                                ColourType = PdfImportColourTypes.Auto,
                                ResolutionMinimumLimit = new Dpi
                                {
                                    Horizontal = args.MinResolution,
                                    Vertical = args.MinResolution
                                },
                                ResolutionMaximumLimit = new Dpi
                                {
                                    Horizontal = args.MaxResolution,
                                    Vertical = args.MaxResolution
                                }
                            };

                            // Settings for image inputs; they share the resolution limits so
                            // PDF-derived and image-derived pages end up in the same range.
                            var render_image_options = new RenderImageToImageOptions
                            {
                                ResolutionMinimumLimit = new Dpi
                                {
                                    Horizontal = args.MinResolution,
                                    Vertical = args.MinResolution
                                },
                                ResolutionMaximumLimit = new Dpi
                                {
                                    Horizontal = args.MaxResolution,
                                    Vertical = args.MaxResolution
                                }
                            };

                            // The factory receives both option sets because the imported files can
                            // be either PDFs or images.
                            document_renderer_factory = new ImageDocumentRendererFactory(render_pdf_to_image_options, render_image_options,
                                image_save_options, _logger);

                            // MultiPage makes all imported files go into the single target file
                            // instead of one file each.
                            render_options = new ImageDocumentRenderOptions
                            {
                                DocumentFormat = image_document_format,
                                MultiPage = true
                            };

                            break;

                        // Reached only if the accepted-type list above gains an entry that has no
                        // branch here.
                        default:
                            throw new InvalidOperationException($"No renderer handler found for the output type '{render_file_extension}'");
                    }

                    // A failure throws, so the outer catch logs it and returns false, while the
                    // inner finally still tries to delete the folder.
                    if (DirectoryUtil.Create(temp_output_folder_path, _logger) != FileSystemResult.Success)
                    {
                        throw new System.IO.DirectoryNotFoundException($"Unable to create directory '{temp_output_folder_path}'");
                    }

                    // The renderer's intermediate build files land in the folder that the inner
                    // finally removes.
                    render_options.TempBuildFolder = temp_output_folder_path;

                    // render overall PDF
                    var document_render_result = DocumentRenderer.Render(
                        import_render_results.Select(p => p.OutputFile).ToArray(), args.TargetFile,
                        document_renderer_factory, render_options, CancellationToken.None, _logger, null, null, null);
                    // The renderer's own success flag is the tool's result; both finally blocks
                    // run after this value is taken.
                    return document_render_result.Success;
                }
                finally
                {
                    // The pattern match disposes only factories that implement IDisposable, and it
                    // is false for null when an exception came before assignment.
                    if (document_renderer_factory is IDisposable disp)
                        disp.Dispose();

                    // delete output folder temporary files and folders
                    new LoggedSafeDirectoryDeleter(_logger).Delete(temp_output_folder_path);
                }
            }
            else
            {
                // Empty or null import results mean nothing was written, so the run ends with
                // false.
                _logger.LogInformation("Finished RenderFileToTargetType");
                return false;
            }
        }
        catch (Exception ex)
        {
            // The whole exception object is logged, but the caller sees the same false as for
            // unsupported input.
            _logger.LogError("{ex}", ex);
            return false;
        }
        finally
        {
            // delete input folder temporary files and folders
            new LoggedSafeDirectoryDeleter(_logger).Delete(temp_input_folder_path);
        }
    }

    /// <summary>
    /// Create the import renderer that has all registered and supports the app licence
    /// </summary>
    /// <returns>Import renderer</returns>
    private ImportRenderer CreateImportRenderer(RenderFileArguments args, ApplicationLicense license)
    {
        // ------ IMAGES ------ //

        // defaults from current environment
        var save_options = ImageDocumentRenderUtil.FallbackImageSaveOptions(ImageXFormat.Tiff);

        // default settings of all types supported for import render
        var image_settings = new ImageImportRenderOptions
        {
            MinResolution = new Dpi(args.MinResolution),
            MaxResolution = new Dpi(args.MaxResolution),
            MinBitDepth = args.MinBitDepth,
            MaxBitDepth = args.MaxBitDepth,
            SaveOptions = save_options
        };

        // ------ PDFS ------ //

        // defaults
        var pdf_import_settings = new PdfImportRenderOptions()
        {
            MinResolution = args.MinResolution,
            MaxResolution = args.MaxResolution,
            ColourType = PdfImportColourTypes.Auto,
            SaveOptions = save_options
        };

        // One counter is shared by the image and PDF handlers, so pages from both kinds of input
        // are counted together; the other handlers do not receive it.
        var page_counter = new PageRenderCounter();
        // Image handlers are kept in their own list because their extensions become
        // pattern_display_item for the archive and email options.
        var image_handlers = new List<IImportRenderHandler> { new ImageImportRenderHandler(image_settings, page_counter, _logger) };

        // include all suitable file renderers
        var document_handlers = new List<IImportRenderHandler>
        {
            new PdfImportRenderHandler(pdf_import_settings, page_counter, _logger),
            new SvgImportRenderHandler(new SvgImportRenderOptions { Resolution = new Dpi(200) }, _logger)
        };


        // Handlers are registered in this order: images, then zip if licensed, then the document
        // handlers, then email if licensed.
        var import_renderer = new ImportRenderer(_logger);

        image_handlers.ForEach(ih => import_renderer.RegisterHandler(ih));

        // Each supported extension gets a leading asterisk to form a file pattern; an extension
        // ".png" would become "*.png".
        var pattern_display_item = image_handlers.SelectMany(ih => ih.SupportedFileTypes).Select(extension => $"*{extension}").ToArray();

        // build Office and HTML handlers only if licensed for office capture
        if (license.LicensedForOfficeCapture)
        {
            // Cad handler needs its own settings...
            var cad_options = ImportRenderOptionsFactory.CadImportRenderOptionsFromRenderProfile(null);
            // ...that differ from other Office documents (not currently exposed in settings => using defaults)
            var office_options = ImportRenderOptionsFactory.OfficeImportRenderOptionsFromRenderProfile(null);

            // Word, Excel and PowerPoint share the Office options, while CAD gets its own options
            // from the factory.
            var office_handlers = new List<IImportRenderHandler>
            {
                new WordImportRenderHandler(office_options, _logger),
                new ExcelImportRenderHandler(office_options, _logger),
                new PowerPointImportRenderHandler(office_options, _logger),
                new CadImportRenderHandler(cad_options, _logger)
            };

            // These are added before the zip patterns are built, so archives may contain Office
            // and CAD files as well as PDF and SVG.
            document_handlers.AddRange(office_handlers);

            // add zip archive renderer if office capture is enabled
            // dependent on all supported document type extensions
            var zip_options = ImportRenderOptionsFactory.ZipImportRenderOptionsFromRenderProfile(null, pattern_display_item, document_handlers.SelectMany(dh => dh.SupportedFileTypes).Select(extension => $"*{extension}").ToArray());

            // The zip handler is not in document_handlers, so neither its own patterns nor the
            // email patterns include zip types.
            import_renderer.RegisterHandler(new ZipImportRenderHandler(zip_options, _logger));
        }

        // PDF and SVG handlers are always registered; Office and CAD handlers are registered only
        // under the office licence because they were added above.
        document_handlers.ForEach(dh => import_renderer.RegisterHandler(dh));

        // build the email message render handler if email capture is enabled
        if (license.LicensedForEmailCapture)
        {
            // Email patterns are the document types plus the email handler's own types, so emails
            // attached to a message are accepted as well.
            var givenPatterns = Enumerable.SelectMany(document_handlers, dh => dh.SupportedFileTypes)
                .Concat(EmailImportRenderHandler.SupportedFileTypes).Select(extension => $"*{extension}").ToArray();

            // Options come from defaults, because a null render profile is passed, like the zip,
            // Office and CAD options.
            var email_options = ImportRenderOptionsFactory.EmailImportRenderOptionsFromRenderProfile(null, pattern_display_item,
                givenPatterns, _logger);

            // Registered last, after every document handler whose types it lists.
            import_renderer.RegisterHandler(new EmailImportRenderHandler(email_options, _logger));
        }
        // The renderer is returned without doing any work; RenderFile calls it once for the single
        // source file.
        return import_renderer;
    }
}
