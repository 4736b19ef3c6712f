/*
 * Converts a route context into a primary item context storage model and back, passing the null
 * serialisers so that extended properties come back as null.
 */
using PriraTor.Core.Jobs;
using PriraTor.Core.Routing.Contexts;

namespace PriraTor.Core.Documents.Serialisation.StorageModelSerialiser;

public static class RouteContextStorageModelSerialiser
{
	/// <summary>
	/// Sets the route, batch, history and import folder contexts, so JobContext stays null. The
	/// history record is stamped when this is called.
	/// </summary>
	public static PrimaryItemContextStorageModel Serialise(RouteContext route_context)
	{
		var primary_item_context_storage_model = new PrimaryItemContextStorageModel
		{
			RouteContext = new RouteContextStorageModel
			{
				Name = route_context.Route.Name,
				Uid = route_context.Route.Meta.Uid
			},
			BatchContext = StorageModelSerialiser.Serialise(route_context.BatchContext, NullJobBatchExtendedStorageModelSerialiser.Instance, NullJobDocumentExtendedPropertiesSerialiser.Instance),
			HistoryRecord = BatchSerialisationRecordFactory.GenerateCurrentHistory(),
			ImportFolderContext = StorageModelSerialiser.Serialise(route_context.ImportFolderContext)
		};

		return primary_item_context_storage_model;
	}
	
	/// <summary>
	/// Overwrites the target's batch and import folder contexts without reading the stored
	/// RouteContext. It returns true unless a call throws.
	/// </summary>
	public static bool Deserialise(PrimaryItemContextStorageModel item_context_storage_model, RouteContext target_route_context, IBatchRepository batch_repository)
	{
		target_route_context.BatchContext = StorageModelSerialiser.Deserialise(item_context_storage_model.BatchContext, item_context_storage_model.HistoryRecord, batch_repository, NullJobBatchExtendedStorageModelSerialiser.Instance, NullJobDocumentExtendedPropertiesSerialiser.Instance);
		target_route_context.ImportFolderContext = StorageModelSerialiser.Deserialise(item_context_storage_model.ImportFolderContext);
		return true;
	}
}
