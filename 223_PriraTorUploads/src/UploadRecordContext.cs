using PriraTor.Core.Abstractions.Integrations;
using System.Collections.Generic;

namespace PriraTor.Uploads;

/// <summary>
/// Holds context common to all upload types - url, http or file system.
/// </summary>
public class UploadRecordContext
{
    /// <summary>
    /// Critical errors that should cause import to halt immediately.
    /// </summary>
    public bool FatalErrorOccurred { get; set; }

    /// <summary>
    /// True if an error occurred that record has failed to upload. When false and no fatal
    /// errors have occurred, record was uploaded.
    /// </summary>
    public bool ErrorOccurred { get; set; }

    /// <summary>
    /// List of file document paths to be deleted as it spawned is already imported.
    /// </summary>
    public required List<string> DocumentsToDelete { get; init; }

    /// <summary>
    /// List of file document paths to keep (maps to delete flag in index source).
    /// </summary>
    public required List<string> DocumentsToKeep { get; init; }

    /// <summary>
    /// DocumentReferences after an integration is complete
    /// </summary>
    public IIntegrationDocumentReferences DocumentReferences { get; set; }

    /// <summary>
    /// LastDocumentReferences after an integration is complete, maybe useful for debugging
    /// </summary>
    public IIntegrationDocumentReferences LastDocumentReferences { get; set; }
}
