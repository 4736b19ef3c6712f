/*
 * Builds the storage model for a job's whole item context and restores it onto an existing Job.
 * Serialise records the job's name and Uid, the current history record and the import folder
 * context. It also records the batch context, written by the shared StorageModelSerialiser
 * together with this job's batch and document extension serialisers. Deserialise rebuilds the
 * batch context from the stored batch and history through the repository, then replaces both
 * contexts on the target job.
 */
using PriraTor.Core.Documents;
using PriraTor.Core.Documents.Serialisation;
using PriraTor.Core.Documents.Serialisation.StorageModelSerialiser;
using JetBrains.Annotations;

namespace PriraTor.Desktop.Jobs.Serialisation;

internal static class
    JobContextStorageModelSerialiser
{
    public static PrimaryItemContextStorageModel Serialise
        (Job job)
    {
        return new PrimaryItemContextStorageModel
               {
                   JobContext = new()
                                {
                                    Name = job.JobConfiguration.Name
                                  , Uid = job.JobConfiguration.Meta.Uid
                                }
                 , BatchContext = StorageModelSerialiser.Serialise(
                       job.BatchContext
                     , JobBatchExtendedStorageModelSerialiser.Instance
                     , JobDocumentExtendedPropertiesStorageModelSerialiser.Instance)
                 , HistoryRecord = BatchSerialisationRecordFactory.GenerateCurrentHistory()
                 , ImportFolderContext = StorageModelSerialiser.Serialise(job.ImportFolderContext)
               };
    }

    /// <summary>
    /// The stored job name and Uid are not read back. Only BatchContext and ImportFolderContext on
    /// target_job are replaced, and every path that does not throw returns true.
    /// </summary>
    public static bool Deserialise
        ([NotNull] PrimaryItemContextStorageModel? item_context_storage_model
       , Job target_job
       , IBatchRepository batch_repository)
    {
        // Pass the same two extension serialiser instances that Serialise uses, so the
        // job-specific parts written there are read back by their matching counterparts.
        var context = StorageModelSerialiser.Deserialise(
            item_context_storage_model.BatchContext
          , item_context_storage_model.HistoryRecord
          , batch_repository
          , JobBatchExtendedStorageModelSerialiser.Instance
          , JobDocumentExtendedPropertiesStorageModelSerialiser.Instance);

        target_job.BatchContext = context;
        target_job.ImportFolderContext = StorageModelSerialiser.Deserialise(item_context_storage_model.ImportFolderContext);

        return true;
    }
}
