/*
 * Carries the outcome of submitting a document: success or user cancellation, an error message,
 * and the output file's path, page count, size and integration references.
 */
using PriraTor.Core.Abstractions.Integrations;

namespace PriraTor.Desktop.Jobs.Kfis;

internal class SubmitDocumentResult
{
    public bool Success { get; set; }
    public bool UserCancelled { get; set; }
    public string ErrorMessage { get; set; } = string.Empty;
    public string OutputFile { get; set; } = string.Empty;
    public int OutputPageCount { get; set; }
    public long OutputFileSize { get; set; }
    /// <summary>
    /// Holds null until a caller assigns it, despite its non-nullable type.
    /// </summary>
    public IIntegrationDocumentReferences DocumentReferences { get; set; } = null!;
}
