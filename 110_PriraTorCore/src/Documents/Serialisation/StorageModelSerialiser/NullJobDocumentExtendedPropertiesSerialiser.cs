/*
 * Implements the document extended properties serialiser as a no-op: both directions ignore their
 * arguments and return null.
 */
using PriraTor.Documents;

namespace PriraTor.Core.Documents.Serialisation.StorageModelSerialiser;

public class NullJobDocumentExtendedPropertiesSerialiser: IJobDocumentExtendedPropertiesSerialiser
{
	public static NullJobDocumentExtendedPropertiesSerialiser Instance { get; } = new NullJobDocumentExtendedPropertiesSerialiser();

	public JobDocumentExtendedPropertiesStorageModel Serialise(IDocumentExtendedProperties extended_properties)
	{
		return null;
	}

	/// <summary>
	/// The source document lookup is accepted only to match the interface and is not used.
	/// </summary>
	public IDocumentExtendedProperties Deserialise(JobDocumentExtendedPropertiesStorageModel extended_properties, SourceDocumentLookup source_document_lookup)
	{
		return null;
	}
}
