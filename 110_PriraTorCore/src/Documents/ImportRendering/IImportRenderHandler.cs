/*
 * Renders an import source file to pages and declares the file types and MIME types it supports;
 * Render yields per-page results and takes options, a progress factory and a cancellation token.
 */
using System.Collections.Generic;
using System.Threading;
using PriraTor.Core.Abstractions.Progress;

namespace PriraTor.Core.Documents.ImportRendering;

public interface IImportRenderHandler
{
    string[] SupportedFileTypes { get; }
    string[] SupportedMimeTypes { get; }
    IEnumerable<ImportRenderPageResult> Render(string source_path, ImportRenderOptions render_options, IItemProgressFactory item_progress_factory, CancellationToken cancellation_token);
}
