/*
 * Converts the result of an output manager run to and from its storage model, and null maps to
 * null in both directions. The integration document references are flattened into an integration
 * name and an array. On load they are rebuilt as an IntegrationDocumentReferences.
 */
using PriraTor.Core.Documents.Serialisation;
using PriraTor.Core.Integrations;

namespace PriraTor.Desktop.Jobs.Serialisation;

public static class
    OutputManagerResultStorageModelSerialiser
{
    /// <summary>
    /// When DocumentReferences is null, the `?.` operator leaves both IntegrationName and
    /// DocumentReferences null in the model.
    /// </summary>
    public static OutputManagerResultStorageModel? Serialise(Output.OutputManagerResult output_manager_result)
    {
        if (output_manager_result is null) return null;
        return new OutputManagerResultStorageModel
               {
                   Outcome = output_manager_result.Outcome
                 , OutputFile = output_manager_result.OutputFile
                 , IntegrationName = output_manager_result.DocumentReferences?.IntegrationName
                 , DocumentReferences = output_manager_result.DocumentReferences?.ToArray()
                 , KfiReference = output_manager_result.KfiReference
                 , DeletedOrRedirected = output_manager_result.DeletedOrRedirected
                 , ErrorMessage = output_manager_result.ErrorMessage
               };
    }

    public static Output.OutputManagerResult? Deserialise(
        OutputManagerResultStorageModel? output_manager_result_storage_model)
    {
        if (output_manager_result_storage_model is null) return null;
        // References are rebuilt unless the name is null and the array is null or empty. For
        // example, a null name with an empty array gives null. A name with an empty array, or a
        // null name with two references, still constructs IntegrationDocumentReferences, and in
        // the second case the constructor receives a null name.
        return new Output.OutputManagerResult()
               {
                   Outcome = output_manager_result_storage_model.Outcome
                 , OutputFile = output_manager_result_storage_model.OutputFile
                 , DocumentReferences =
                       output_manager_result_storage_model.IntegrationName is null
                    && output_manager_result_storage_model.DocumentReferences is not { Length: > 0 } ?
                           null :
                           new IntegrationDocumentReferences
                           (output_manager_result_storage_model.IntegrationName
                          , output_manager_result_storage_model.DocumentReferences)
               , KfiReference = output_manager_result_storage_model.KfiReference
               , DeletedOrRedirected = output_manager_result_storage_model.DeletedOrRedirected
               , ErrorMessage = output_manager_result_storage_model.ErrorMessage
               };
    }
}
