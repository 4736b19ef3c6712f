/*
 * Converts between the batch extended properties interface and its JobBatchExtendedProperties
 * storage model, with one method for each direction.
 */
using PriraTor.Core.Documents.Serialisation;
using PriraTor.Documents;

namespace PriraTor.Core.Documents.Serialisation.StorageModelSerialiser;

public interface IJobBatchExtendedStorageModelSerialiser
{
    JobBatchExtendedProperties Serialise(IBatchExtendedProperties batch_extended_properties);
    IBatchExtendedProperties Deserialise(JobBatchExtendedProperties batch_context_storage_model);
}
