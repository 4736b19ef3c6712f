/*
 * Handles documents that cannot be rendered by logging a warning with the source path and
 * returning no pages. It writes no files and does not use the options, progress factory or
 * cancellation token.
 */
using System.Collections.Generic;
using System.Threading;
using PriraTor.Core.Abstractions.Progress;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Documents.ImportRendering.Handlers;

public class NullRenderHandler : IImportRenderHandler
{
    public string[] SupportedFileTypes { get; } = [];

    public string[] SupportedMimeTypes { get; } = [];

    private readonly ILogger _logger;

    public NullRenderHandler(ILogger logger)
    {
        _logger = logger;
    }

    public IEnumerable<ImportRenderPageResult> Render(string source_path, ImportRenderOptions render_options, IItemProgressFactory item_progress_factory, CancellationToken cancellation_token)
    {
        _logger.LogWarning("Unable to render document " + source_path);
        return [];
    }
}
