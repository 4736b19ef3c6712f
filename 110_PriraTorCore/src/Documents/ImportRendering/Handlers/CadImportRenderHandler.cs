/*
 * Renders CAD drawings in two stages. First, each layout of the drawing is written to its own
 * temporary PDF in the target folder. Then that PDF is handed to whichever handler the options'
 * NextRenderHandler returns for it, and that handler's page results are collected. Render opens
 * the source file, delegates to RenderCadToPdf, and tags every result with the CAD file as a
 * source. Cancellation, page-limit and already-wrapped import errors pass through unchanged, while
 * anything else is logged and wrapped in an ImportRenderException naming the file.
 */
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common.Progress;
using PriraTor.Documents.Abstractions;
using PriraTor.Drawing;
using PriraTor.IO;

using Microsoft.Extensions.Logging;

using PriraTor.Toolkits.Aspose.Rendering;

namespace PriraTor.Core.Documents.ImportRendering.Handlers;

public class CadImportRenderHandler : IImportRenderHandler
{
    private readonly CadImportRenderOptions _options;
    private readonly ILogger _logger;

	/// <summary>
	/// ImportRenderer.RegisterHandler adds this handler under each of these entries, so they carry
	/// the leading dot that Path.GetExtension returns.
	/// </summary>
	public string[] SupportedFileTypes { get; } = { ".dwf", ".dwg", ".dxf" };

    public string[] SupportedMimeTypes { get; } = {
        "drawing/x-dwf", "model/vnd.dwf", "application/acad", "image/vnd.dwg",
        "image/x-dwg", "application/dxf", "image/vnd.dwg", "image/x-dwg"
    };
    /// <summary>
    /// Built once in the constructor, so every drawing loaded by this handler uses the same
    /// resolution and UnsurePageSize.
    /// </summary>
    private readonly CadRendererFactory _rendererFactory;

    /// <summary>
    /// Options are read once here: resolution and UnsurePageSize go into the renderer factory, and
    /// the resolution is kept for the PDF stage override.
    /// </summary>
    public CadImportRenderHandler(CadImportRenderOptions options, ILogger logger)
    {
        _options = options;
        _logger = logger;
        _rendererFactory = new CadRendererFactory(_logger, new CadRenderOptions()
        {
            Resolution = options.Resolution,
            UnsurePageSize = options.UnsurePageSize
        });
    }

    public IEnumerable<ImportRenderPageResult> Render(string source_path, ImportRenderOptions render_options, IItemProgressFactory item_progress_factory,
        CancellationToken cancellation_token)
    {
        try
        {
            // Opened read-only with FileShare.Read so others may read the file meanwhile; it is
            // disposed when Render returns, which is after all layouts are rendered, because
            // RenderCadToPdf fills and returns a list rather than yielding lazily.
            using var file_stream = new FileStream(source_path, FileMode.Open, FileAccess.Read, FileShare.Read);
            // Only AddSourceTrace is deferred: it runs as the caller enumerates, appending the CAD
            // file to the end of each result's SourceDocumentChain after whatever the PDF stage
            // placed there.
            return RenderCadToPdf(file_stream, render_options,
                item_progress_factory, cancellation_token)
                .Select(r => AddSourceTrace(r));
        }
        catch (Exception ex) when (ex is ImportRenderException || ex is OperationCanceledException || ex is PageRenderOverLimitException)
        {
            // These keep their type so ImportRenderer's catch filters can still tell cancellation
            // and page-limit stops apart from render failures.
            throw;
        }
        catch (Exception ex)
        {
            // Unexpected errors are logged here once and then wrapped, so the caller sees them as
            // an ImportRenderException carrying the source path.
            _logger.LogError("{ex}", ex);
            throw new ImportRenderException(source_path, "Failed to render '" + source_path + "'", ex);
        }

        ImportRenderPageResult AddSourceTrace(ImportRenderPageResult render_result)
        {
            // Page 0 of the CAD path is recorded, and the result object is changed in place and
            // returned rather than copied.
            render_result.SourceDocumentChain.Add(new ImportRenderSource()
            {
                SourceDocument = new FilePageReference(0, source_path)
            });

            return render_result;
        }
    }

    private IEnumerable<ImportRenderPageResult> RenderCadToPdf(FileStream file_stream, ImportRenderOptions render_options,
        IItemProgressFactory item_progress_factory,
        CancellationToken cancellation_token)
    {
        _logger.LogInformation("Loading CAD drawing from file stream '{FilePath:l}'", file_stream.Name);

        // The renderer holds the loaded drawing and is disposed when this method ends, after every
        // layout has been written out.
        using var renderer = _rendererFactory.CreateFromStream(file_stream);
        var results = new List<ImportRenderPageResult>();

        using (var progress_handler = ProgressHandler.Create(item_progress_factory, "Rendering Document ... Please Wait"))
        {
            // MemberwiseClone is shallow, so only this copy gets the resolution override and the
            // caller's options stay unchanged, while NextRenderHandler and TargetFolderPath are
            // shared with the original.
            var pdf_render_options = render_options.Clone();
            pdf_render_options.PdfRenderResolutionOverride = _options.Resolution;

            var layouts_to_render = renderer.GetLayouts();
            // Progress counts layouts: with 3 layouts the progress is updated to 1, 2 and 3 before
            // each layout renders, then completed after the loop.
            var render_progress = new DocumentRenderProgress(progress_handler, layouts_to_render.Count);
            var index = 1;
            foreach (var layout in layouts_to_render)
            {
                // Each layout gets a fresh temp PDF path in the caller's target folder, so layouts
                // never overwrite each other.
                var pdf_path = PathUtil.GenerateTempFilePath(render_options.TargetFolderPath, "pdf");
                _logger.LogInformation($"Rendering CAD drawing layout '{{LayoutName:l}}' to '{{TargetPath:l}}'",
                    layout.Name,
                    pdf_path);
                render_progress.Update(index);

                // The PDF stream is closed at the end of this block, before the next handler opens
                // the same file by path.
                using (var pdf_stream = new FileStream(pdf_path, FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
                {
                    renderer.RenderLayoutToPdf(pdf_stream, layout, cancellation_token);

                    // Cancellation is only checked once a layout has finished writing; the
                    // progress is marked complete with a cancellation message before the exception
                    // leaves.
                    if (progress_handler.UserCancelled || cancellation_token.IsCancellationRequested)
                    {
                        render_progress.Complete("CAD rendering cancelled");
                        throw new OperationCanceledException("CAD rendering of '" + file_stream.Name + "' cancelled");
                    }
                }

                try
                { // render extracted pdf into images
                    // ImportRenderer.RenderDocument sets NextRenderHandler to its extension lookup
                    // when the caller left it null, so by default this resolves to whatever is
                    // registered for the PDF extension.
                    var handler = render_options.NextRenderHandler(pdf_path);
                    var render_results = handler.Render(pdf_path, pdf_render_options, item_progress_factory, cancellation_token);

                    results.AddRange(render_results);
                }
                catch (Exception ex) when (ex is OperationCanceledException || ex is PageRenderOverLimitException)
                {
                    // Passed on unwrapped so one cancelled or over-limit layout stops the whole
                    // drawing with its original exception type.
                    throw;
                }
                catch (Exception ex)
                {
                    var err_message = $"Failed to render CAD drawing layout '{layout.Name}' ('{pdf_path}') extracted from '{file_stream.Name}'";
                    if (ex is ImportRenderException) // a logged import render error - don't need to re-log it here
                    {
                        _logger.LogWarning(err_message);
                    }
                    else
                    {
                        _logger.LogError("{ex}", ex);
                    }

                    // A failure in any layout ends the whole drawing, and pages already collected
                    // from earlier layouts are not returned.
                    throw new ImportRenderException(file_stream.Name, err_message, ex);
                }

                index++;
            }

            render_progress.Complete();
        }
        return results;
    }

    private IReadOnlyList<LayoutReference> DetermineLayoutsToRender(ICadRenderer renderer, string layout_name)
    {
        var layouts = renderer.GetLayouts();
        if (!string.IsNullOrEmpty(layout_name))
        {
            foreach (var layout in layouts)
            {
                if (string.Equals(layout.Name, layout_name, StringComparison.CurrentCultureIgnoreCase))
                {
                    _logger.LogInformation("Found layout '{LayoutName:l}'", layout_name);
                    return new[] { layout };
                }
            }
            return layouts.Take(1).ToArray();
        }

        return layouts;
    }
}
