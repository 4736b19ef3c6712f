/*
 * Maps a batch's job-specific extended properties to and from JobBatchExtendedProperties, the form
 * kept in the storage model. The shared StorageModelSerialiser receives it as a plug-in through
 * the static Instance. Only the concrete BatchExtendedProperties type is written, and any other
 * implementation of the interface serialises to null.
 */
using PriraTor.Core.Documents.Serialisation;
using PriraTor.Core.Documents.Serialisation.StorageModelSerialiser;
using PriraTor.Desktop.Jobs.Output;
using PriraTor.Documents;

namespace PriraTor.Desktop.Jobs.Serialisation;

internal class
    JobBatchExtendedStorageModelSerialiser : IJobBatchExtendedStorageModelSerialiser
{
    public static JobBatchExtendedStorageModelSerialiser Instance { get; } = new();

    public JobBatchExtendedProperties? Serialise(IBatchExtendedProperties batch_extended_properties)
    {
        // The type test picks out the job's own properties class. ToArray gives the stored model
        // its own snapshot of VisitedPages, so later changes to the live collection do not reach
        // it.
        if (batch_extended_properties is BatchExtendedProperties batch_extended_properties_)
            return new JobBatchExtendedProperties
                   {
                       VisitedPages = batch_extended_properties_.VisitedPages.ToArray()
                     , ImageDensityDetails = StorageModelSerialiser.Serialise(batch_extended_properties_.ImageDensityDetails)
                     , UserPromptedFixedPageCount = batch_extended_properties_.UserPromptedFixedPageCount
                     , UserPromptedJobOutputValues = UserPromptedJobOutputValuesStorageModelSerialiser.Serialise(
                           batch_extended_properties_.UserPromptedJobOutputValues)
                     , CombinedOutputFilePath = batch_extended_properties_.CombinedOutputFilePath
                   };

        return null;
    }

    public IBatchExtendedProperties? Deserialise(JobBatchExtendedProperties? batch_context_storage_model)
    {
        // A null storage model returns null, which matches the null that Serialise produces for
        // other property types. VisitedPages is rebuilt from the stored array by that collection's
        // constructor.
        if (batch_context_storage_model is null) return null;
        return new BatchExtendedProperties
               {
                   VisitedPages = new(batch_context_storage_model.VisitedPages)
                 , ImageDensityDetails = StorageModelSerialiser.Deserialise(batch_context_storage_model.ImageDensityDetails)
                 , UserPromptedFixedPageCount = batch_context_storage_model.UserPromptedFixedPageCount
                 , UserPromptedJobOutputValues = UserPromptedJobOutputValuesStorageModelSerialiser.Deserialise(batch_context_storage_model.UserPromptedJobOutputValues)
                 , CombinedOutputFilePath = batch_context_storage_model.CombinedOutputFilePath
               };
    }
}
