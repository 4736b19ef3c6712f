/*
 * Converts a document's extended properties to their storage model and back; only the reverse
 * direction also takes a SourceDocumentLookup, which it needs to rebuild the properties.
 */
using PriraTor.Core.Documents.Serialisation;
using PriraTor.Documents;

namespace PriraTor.Core.Documents.Serialisation.StorageModelSerialiser;

public interface IJobDocumentExtendedPropertiesSerialiser
{
    JobDocumentExtendedPropertiesStorageModel Serialise(IDocumentExtendedProperties extended_properties);
    IDocumentExtendedProperties Deserialise(JobDocumentExtendedPropertiesStorageModel extended_properties, SourceDocumentLookup source_document_lookup);
}
