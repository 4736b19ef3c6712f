/*
 * Reports what happened when one document was sent to an output target. Only Outcome is required;
 * output file details, integration document references, a KfiReference, the DeletedOrRedirected
 * flag and an error message are optional.
 */
using OutputManagerOutcome = PriraTor.Core.Jobs.Managers.OutputManagerOutcome;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions.Integrations;
using PriraTor.Core.Jobs.Output;

namespace PriraTor.Desktop.Jobs.Output
{
    public class OutputManagerResult
    {
        public required OutputManagerOutcome Outcome { get; init; }

        public OutputFileInfo? OutputFile { get; init; }

        public IIntegrationDocumentReferences? DocumentReferences { get; init; }

        public NamedObjectReference<KfiConfiguration>? KfiReference { get; init; }

        public bool DeletedOrRedirected { get; init; }

        public string? ErrorMessage { get; init; }
    }
}
