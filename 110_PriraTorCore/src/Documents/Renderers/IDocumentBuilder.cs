/*
 * Builds one target file from a sequence of source page references under the given render options,
 * taking a render listener and a cancellation token.
 */
using System.Collections.Generic;
using System.Threading;
using PriraTor.Documents;
using PriraTor.Documents.Abstractions;

namespace PriraTor.Core.Documents.Renderers;

public interface IDocumentBuilder
{
    DocumentBuildResult Build(IEnumerable<IFilePageReference> source_pages, string target_file_path, IRenderOptions render_options, IDocumentRenderListener document_build_listener, CancellationToken cancellation_token);
}
