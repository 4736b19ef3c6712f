/*
 * Stores what the output manager produced for a document: a required outcome, the output file, the
 * integration name and document references, a named reference to a KfiConfiguration, a
 * deleted-or-redirected flag and an error message.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions.Integrations;
using OutputManagerOutcome = PriraTor.Core.Jobs.Managers.OutputManagerOutcome;
using PriraTor.Core.Jobs.Output;

namespace PriraTor.Core.Documents.Serialisation;

public class OutputManagerResultStorageModel
{
	public required OutputManagerOutcome Outcome{ get; init; }
	public OutputFileInfo OutputFile{ get; init; }
	public string IntegrationName{ get; init; }
	public IntegrationDocumentReference[] DocumentReferences{ get; init; }
	public NamedObjectReference<KfiConfiguration> KfiReference{ get; init; }
	public bool DeletedOrRedirected{ get; init; }
	public string ErrorMessage{ get; init; }
}
