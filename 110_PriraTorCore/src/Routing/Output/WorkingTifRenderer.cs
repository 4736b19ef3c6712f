/*
 * Writes a document's current working render to a TIF file using the route's image settings, and
 * works out where a copy of that TIF is placed. RenderWorkingTif checks that a working render
 * exists, collects the page references of the output pages and passes them to RenderDocumentToTif.
 * That method builds the renderer options from the route and renders through a temporary build
 * folder. It always disposes the renderer factory and deletes that folder afterwards.
 * GenerateWorkingTifOutputMapping is independent of rendering and only pairs a source path with a
 * destination path.
 */
using PriraTor.IO.Windows;
using Drarivan.ImagXpressSdk;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Documents;
using PriraTor.Core.Documents.Renderers;
using PriraTor.Core.Documents.Renderers.Images;
using PriraTor.Core.IO;
using PriraTor.Core.Routing.Rendering.Images;
using PriraTor.Documents;
using PriraTor.Documents.Abstractions;
using PriraTor.Images.Drarivan;
using PriraTor.IO;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Routing.Output;

/// <summary>
/// Responsible for rendering a working TIF for output. 
/// </summary>
public class WorkingTifRenderer
{
    private readonly IBatchDocument _document;
    private readonly RouteConfiguration _route;
    private readonly CancellationToken _cancellationToken;
    private readonly ILogger _logger;

    public WorkingTifRenderer(IBatchDocument document, RouteConfiguration route, CancellationToken cancellation_token, ILogger logger)
    {
        _document = document;
        _route = route;
        _cancellationToken = cancellation_token;
        _logger = logger;
    }

    /// <summary>
    /// Renders the working TIF to the specified output file
    /// </summary>
    public OutputDocumentResult RenderWorkingTif(string output_file)
    {
        // Without a working render there are no output pages to draw, so the method fails early
        // and writes nothing.
        if (!_document.HasWorkingRender)
        {
            return new()
            {
                Success = false,
                ErrorMessage = "Failed to render working TIF - document has not be rendered",
            };
        }

        // The page references, in output-page order, become the pages of the TIF.
        var renderResult = RenderDocumentToTif(_document.OutputPages().Select(p => p.PageReference).ToArray(), output_file, _route, _cancellationToken, _logger);
        if (renderResult.Success)
        {
            return new OutputDocumentResult
            {
                Success = true,
            };
        }

        // The returned message adds the renderer's readable exception text after this fixed
        // prefix.
        _logger.LogInformation("Failed to render working TIF to path " + output_file);

        return new OutputDocumentResult
        {
            Success = false,
            ErrorMessage = "Failed to render working TIF - " + renderResult.HumanReadableException
        };
    }

    /// <summary>
    /// The method is static and works only from its parameters, so the temporary folder is the only
    /// state it touches outside the call.
    /// </summary>
    private static DocumentRenderResult RenderDocumentToTif(IReadOnlyList<IFilePageReference> pages, string target_file, RouteConfiguration route, CancellationToken cancellation_token, ILogger logger)
    {
        // Render to a temporary TIF first to avoid locking the final TIF by downstream apps/scripts 
        var buildFolder = PathUtil.Combine(ApplicationInstance.TempFolder, "OutputRender");

        // Declared outside the try so the finally can dispose it. It stays null if one of the
        // option builders throws first.
        ImageDocumentRendererFactory? imageRendererFactory = null;
        try
        {
            var imageSaveOptions = ImageDocumentRenderUtil.ImageSaveOptionsFromRoute(route, ImageXFormat.Tiff);
            var pdfToPageOptions = ImageDocumentRenderUtil.RenderPdfToImageOptionsFromRoute(route);
            var imageToPageOptions = ImageDocumentRenderUtil.RenderImageToImageOptionsFromRoute(route);

            var renderOptions = ImageDocumentRenderUtil.ImageDocumentRenderOptions(OutputFileTypes.SinglePageTif);

            imageRendererFactory = new ImageDocumentRendererFactory(pdfToPageOptions, imageToPageOptions, imageSaveOptions, logger);

            // A failure to create the folder throws, and the exception is not caught here; the
            // finally still runs before it reaches the caller of RenderWorkingTif.
            var result = DirectoryUtil.Create(buildFolder, logger);
            if (result != FileSystemResult.Success)
            {
                throw new DirectoryNotFoundException("Unable to create directory '" + buildFolder + "'");
            }
            renderOptions.TempBuildFolder = buildFolder;

            return DocumentRenderer.Render(pages, target_file, imageRendererFactory, renderOptions, cancellation_token, logger);
        }
        finally
        {
            imageRendererFactory?.Dispose();
            // The build folder is deleted after both success and failure.
            DirectoryDeleter.DebugInstance.Delete(buildFolder);
        }
    }

    /// <summary>
    /// Generates a mapping between the temporary working file to the 
    /// target output file path.
    /// </summary>
    /// <param name="route_target">Route target</param>
    /// <param name="temp_working_file_path">Temporary working file</param>
    /// <param name="target_file_path">File path of the source target</param>
    /// <param name="sub_folder_path">File path of any sub-folders (relative)</param>
    public Mapping<string, string> GenerateWorkingTifOutputMapping(IRouteTarget route_target,
        string temp_working_file_path,
        string target_file_path,
        string sub_folder_path)
    {
        var outputFolder = route_target.OutputOriginalFolder;
        // When the rule sets no folder for originals, the copy goes beside the target file. For
        // example, target C:\out\doc.pdf gives C:\out\doc.tif. Otherwise the folder is built from
        // the rule's folder, the relative subfolder and the include-subfolders flag.
        outputFolder = string.IsNullOrEmpty(outputFolder)
            ? Path.GetDirectoryName(target_file_path)!
            : OptionalFolderPathBuilder.Build(outputFolder, sub_folder_path, route_target.OutputIncludeSubfolders);

        // The target's extension is always replaced with .tif, whatever it was.
        var outputCopyMap = new Mapping<string, string>(
            temp_working_file_path,
            PathUtil.Combine(outputFolder, Path.GetFileNameWithoutExtension(target_file_path) + ".tif")
        );
        return outputCopyMap;
    }
}
