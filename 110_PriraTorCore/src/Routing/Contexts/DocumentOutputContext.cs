using PriraTor.Core.Documents;
using PriraTor.Core.Integrations;
using PriraTor.Configuration.Models;
using PriraTor.Core.Kfis.Contexts;
using PriraTor.Documents;
using PriraTor.Kfis.Managers;
using PriraTor.Kfis.Output;

namespace PriraTor.Core.Routing.Contexts;

/// <summary>
/// Data object for tracking the output of a document to various targets
/// </summary>
public class DocumentOutputContext
{
    public SourceFile? OriginalSourceDocument { get; set; }

    public SourceFile? SourceIndexFile { get; set; }

    public SourceFile? ZoneExceptionsFile { get; set; }

    public KfiContext? KfiContext { get; set; }

    public KfiOutput? KfiOutput { get; set; }

    public PrepareOutputResult? KfiPrepareOutputResult { get; set; }

    public OutputDocumentResult? OutputDocumentResult { get; set; }

    public IIntegrationEvents? IntegrationEvents { get; init; }

    /// <summary>
    /// Gets or sets a list of ancillary files that were output alongside the document
    /// </summary>
    public List<String>? AncillaryFiles { get; set; }

    /// <summary>
    /// Required, though callers may supply an empty string when no working copy exists.
    /// </summary>
    public required string WorkingFileName { get; init; }

    /// <summary>
    /// Gets or sets a flag indicating whether an image operation can be performed on the current document inside the file being modified.
    /// For example, burning in text, rotating an image, etc.
    /// </summary>
    public bool SupportsImageOperations { get; set; }

    /// <summary>
    /// Set once an exception handler has dealt with a failure for this document, so later handlers
    /// can tell.
    /// </summary>
    public bool ExceptionHandled { get; set; }
}
