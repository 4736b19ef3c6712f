/*
 * Converts one document's output state for a single target to and from its storage model.
 * Serialise copies the plain fields and stores each of the three source-document references as its
 * Guid, or as a null Guid when the reference is absent. The nested output result is handed to
 * OutputManagerResultStorageModelSerialiser. Deserialise reverses these steps and turns each
 * stored Guid back into a source file through the SourceDocumentLookup it is given, so what it
 * restores depends on the documents that lookup can resolve. A field added to the state needs a
 * matching line in both methods, or it is lost on a round trip.
 */
using PriraTor.Core.Documents;
using PriraTor.Core.Documents.Serialisation;
using PriraTor.Core.Documents.Serialisation.StorageModelSerialiser;

namespace PriraTor.Desktop.Jobs.Serialisation;

public static class
    DocumentOutputStateStorageModelSerialiser
{
    /// <summary>
    /// The storage model holds identifiers rather than objects. When OriginalSourceDocument,
    /// SourceIndexFile or ZoneExceptionsFile is null, the `?.` operator stores a null Guid for it.
    /// A null OutputResult is also stored as null, because the nested serialiser returns null for
    /// null input.
    /// </summary>
    public static DocumentOutputStateStorageModel Serialise
        (Output.DocumentOutputState document_output_state)
    {
        return new DocumentOutputStateStorageModel
               {
                   Guid = document_output_state.Guid
                 , Target = document_output_state.Target
                 , FileMode = document_output_state.FileMode
                 , OriginalSourceDocumentGuid = document_output_state.OriginalSourceDocument?.Guid
                 , SourceIndexFileGuid = document_output_state.SourceIndexFile?.Guid
                 , ZoneExceptionsFileGuid = document_output_state.ZoneExceptionsFile?.Guid
                 , KfiOutputFileNumber = document_output_state.KfiOutputFileNumber
                 , ReportDocumentReferencesCompleted = document_output_state.ReportDocumentReferencesCompleted
                 , OutputCompleted = document_output_state.OutputCompleted
                 , OutputResult = OutputManagerResultStorageModelSerialiser.Serialise(document_output_state.OutputResult)
                 , Completed = document_output_state.Completed
                 , DiscardDocument = document_output_state.DiscardDocument
               };
    }

    /// <summary>
    /// Each of the three Guids is tested for null first, so QuerySourceFile is called only for
    /// references that were present when the state was saved. A Guid stored as null comes back as a
    /// null reference.
    /// </summary>
    public static Output.DocumentOutputState Deserialise(
        DocumentOutputStateStorageModel document_output_state_storage_model
      , SourceDocumentLookup source_document_lookup)
    {
        var document_output_state = new Output.DocumentOutputState()
                                    {
                                        Guid = document_output_state_storage_model.Guid
                                      , Target = document_output_state_storage_model.Target
                                      , FileMode = document_output_state_storage_model.FileMode
                                      , OriginalSourceDocument = document_output_state_storage_model.OriginalSourceDocumentGuid is null ? null : source_document_lookup.QuerySourceFile(document_output_state_storage_model.OriginalSourceDocumentGuid.Value)
                                      , SourceIndexFile = document_output_state_storage_model.SourceIndexFileGuid is null ? null : source_document_lookup.QuerySourceFile(document_output_state_storage_model.SourceIndexFileGuid.Value)
                                      , ZoneExceptionsFile = document_output_state_storage_model.ZoneExceptionsFileGuid is null ? null :
                                                             source_document_lookup.QuerySourceFile(document_output_state_storage_model.ZoneExceptionsFileGuid.Value)
                                    };

        // The remaining properties are set after the initializer and are copied exactly as stored.
        // OutputResult is rebuilt by the nested deserialiser, which returns null when the stored
        // result is null.
        document_output_state.KfiOutputFileNumber = document_output_state_storage_model.KfiOutputFileNumber;
        document_output_state.ReportDocumentReferencesCompleted = document_output_state_storage_model.ReportDocumentReferencesCompleted;
        document_output_state.OutputCompleted = document_output_state_storage_model.OutputCompleted;
        document_output_state.OutputResult = OutputManagerResultStorageModelSerialiser.Deserialise(document_output_state_storage_model.OutputResult);
        document_output_state.Completed = document_output_state_storage_model.Completed;
        document_output_state.DiscardDocument = document_output_state_storage_model.DiscardDocument;

        return document_output_state;
    }
}
