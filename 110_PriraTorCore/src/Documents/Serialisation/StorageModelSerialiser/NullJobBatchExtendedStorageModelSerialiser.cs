/*
 * Implements the batch extended properties serialiser as a no-op: both directions ignore their
 * argument and return null.
 */
using PriraTor.Documents;

namespace PriraTor.Core.Documents.Serialisation.StorageModelSerialiser;

public class NullJobBatchExtendedStorageModelSerialiser: IJobBatchExtendedStorageModelSerialiser
{
	/// <summary>
	/// The class holds no state, so this one shared instance serves every caller.
	/// </summary>
	public static NullJobBatchExtendedStorageModelSerialiser Instance { get; } = new NullJobBatchExtendedStorageModelSerialiser();

	public JobBatchExtendedProperties Serialise(IBatchExtendedProperties batch_extended_properties)
	{
		return null;
	}

	public IBatchExtendedProperties Deserialise(JobBatchExtendedProperties batch_context_storage_model)
	{
		return null;
	}
}
