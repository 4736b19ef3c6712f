/*
 * Wraps another render handler and refuses to start it once cancellation has been requested, while
 * passing its supported types through unchanged. The check happens only before the call. Stopping
 * partway is left to the wrapped handler, which receives the same token.
 */
using PriraTor.Core.Abstractions.Progress;

using System.Threading;

namespace PriraTor.Core.Documents.ImportRendering;

internal class RenderCancellationHandler : IImportRenderHandler
{
    private readonly IImportRenderHandler _decoratee;

    public RenderCancellationHandler(IImportRenderHandler decoratee)
    {
        _decoratee = decoratee;
    }

    public string[] SupportedFileTypes => _decoratee.SupportedFileTypes;
    public string[] SupportedMimeTypes => _decoratee.SupportedMimeTypes;


    public IEnumerable<ImportRenderPageResult> Render(string source_path, ImportRenderOptions render_options, IItemProgressFactory item_progress_factory,
        CancellationToken cancellation_token)
    {
        if (cancellation_token.IsCancellationRequested)
        {
            throw new OperationCanceledException($"Rendering of '{source_path}' cancelled");
        }

        return _decoratee.Render(source_path, render_options, item_progress_factory, cancellation_token);
    }
}
