/*
 * Maps each document's job properties to and from their storage model: the Validated and
 * ProfilingStarted flags and the list of output states. It acts as the document extension plug-in
 * for the shared StorageModelSerialiser. Each output state passes through
 * DocumentOutputStateStorageModelSerialiser, which is why Deserialise needs a SourceDocumentLookup
 * to resolve stored document Guids.
 */
using System.Collections.Generic;
using System.Linq;
using PriraTor.Core.Documents.Serialisation;
using PriraTor.Core.Documents.Serialisation.StorageModelSerialiser;
using PriraTor.Desktop.Jobs.Output;
using PriraTor.Documents;
using JetBrains.Annotations;

namespace PriraTor.Desktop.Jobs.Serialisation;

internal sealed class
    JobDocumentExtendedPropertiesStorageModelSerialiser : IJobDocumentExtendedPropertiesSerialiser
{
    public static JobDocumentExtendedPropertiesStorageModelSerialiser Instance { get; } = new();

    public JobDocumentExtendedPropertiesStorageModel? Serialise
        ([NotNull] IDocumentExtendedProperties document_extended_properties)
    {
        // Only DocumentExtendedProperties is written, and any other implementation returns null. A
        // null OutputStates list stays null in the model; it does not become an empty array.
        if (document_extended_properties is DocumentExtendedProperties document_extended_properties_)
        {
            return new JobDocumentExtendedPropertiesStorageModel
                   {
                       Validated = document_extended_properties_.Validated
                     , ProfilingStarted = document_extended_properties_.ProfilingStarted
                     , OutputStates = document_extended_properties_.OutputStates?.Select(output_state => DocumentOutputStateStorageModelSerialiser.Serialise(output_state)).ToArray()
                   };
        }

        return null;
    }

    public IDocumentExtendedProperties? Deserialise(
        JobDocumentExtendedPropertiesStorageModel? extended_properties_storage_model
      , SourceDocumentLookup source_document_lookup)
    {
        if (extended_properties_storage_model is null) return null;
        // DocumentOutputManagers is never stored. After loading it always starts as a new empty
        // dictionary, so no output managers are restored with the document. OutputStates is
        // rebuilt as a list, or stays null when the stored array was null.
        return new DocumentExtendedProperties()
               {
                   Validated = extended_properties_storage_model.Validated
                 , ProfilingStarted = extended_properties_storage_model.ProfilingStarted
                 , OutputStates = extended_properties_storage_model.OutputStates?.Select(
                                      output_state_storage_model =>
                                          DocumentOutputStateStorageModelSerialiser.Deserialise(
                                              output_state_storage_model, source_document_lookup)).ToList()
                 , DocumentOutputManagers = new Dictionary<Guid, IOutputTarget>()
               };
    }
}
