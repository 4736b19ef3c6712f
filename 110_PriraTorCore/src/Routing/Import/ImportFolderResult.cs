/*
 * Outcome of one import-folder read; SourceDocuments defaults to an empty list.
 */
using PriraTor.Core.Documents;

namespace PriraTor.Core.Routing.Import;

internal class ImportFolderResult
{
    public bool Success { get; init; }

    public List<InputDocument> SourceDocuments
    {
        get;
        init;
    } = [];
}
