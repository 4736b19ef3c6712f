/*
 * Holds the state of one folder import: the required base folder, an optional selected folder, a
 * count of imported batches, the file enumerator and the errors not yet reported.
 */
using PriraTor.Core.IO;

namespace PriraTor.Core.Documents.Contexts;

public class ImportFolderContext
{
    public required string BaseFolder { get; init; }

    public string? SelectedFolder { get; set; }

    public int ImportedBatchCount { get; set; }

    public FileEnumerator? FileEnumerator { get; set; }

    public List<ImportFolderError> UnreportedErrors { get; } = [];
}
