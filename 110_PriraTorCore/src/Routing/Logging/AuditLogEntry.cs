using PriraTor.Core.Documents;

namespace PriraTor.Core.Routing.Logging;

/// <summary>
/// Encapsulates data relating to an audit log entry to be recorded.
/// </summary>
public class AuditLogEntry
{
    /// <summary>
    /// Timestamp of event.
    /// </summary>
    public DateTime Timestamp { get; init; } = DateTime.Now;

    /// <summary>
    /// Path of file for log entry.
    /// </summary>
    public string FileName { get; init; } = string.Empty;

    /// <summary>
    /// General description of entry.
    /// </summary>
    public string Description { get; init; } = string.Empty;

    /// <summary>
    /// Words/fields matched in the source document. This is a string
    /// that is just inserted/displayed in the log entry.
    /// </summary>
    public string MatchedWords { get; init; } = string.Empty;

    /// <summary>
    /// Additional details to be included in the log entry.
    /// </summary>
    public string AdditionalDetails { get; init; } = string.Empty;
    
    /// <summary>
    /// When null, barcode-formatted audit entries fall back to the -1 barcode type.
    /// </summary>
    public DocumentBarcodeSummary? DocumentBarcode { get; init; } 
}
