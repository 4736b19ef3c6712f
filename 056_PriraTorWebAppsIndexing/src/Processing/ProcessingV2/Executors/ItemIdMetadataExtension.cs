using System.Linq;

using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Data;

namespace PriraTor.WebApps.Indexing.Processing.ProcessingV2.Executors;

using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;

/// <summary>
/// Static class for the ItemId metadata extension
/// </summary>
public static class ItemIdMetadataExtension
{
	/// <summary>
	/// Add ItemId as a filter for metadata
	/// </summary>
	/// <param name="context">The filter context builder</param>
	/// <param name="item">The item</param>
	/// <param name="settingsModel">the settings model if it is needed to set the queue name</param>
	/// <returns>The filter context builder</returns>
	public static FilterContextBuilder AddItem(this FilterContextBuilder context, ItemDto? item, SettingsModel? settingsModel = null)
	{
		// A null item still adds an "item" member, so rules that refer to it find an empty object
		// rather than an unknown name.
		if (item == null)
		{
			return context.AddMember(MetadataObjectBuilder.For("item", null));
		}

		// "queue" and "queueName" carry the same value so either name works in a rule.
		var itemMember = new FilterObjectData("item", new List<FilterPrimitive<string>>
		{
			new("id", item.Id.ToString()),
			new("name", item.File.Name),
			new("size", item.File.Size.ToString()),
			new("queueId", item.QueueId.ToString()),
			new("queue", item.Queue?.Name),
			new("queueName", item.Queue?.Name),
			new("queueTypeId", item.Queue?.TypeId.ToString())
		});
		
		if (settingsModel != null && item.Queue != null)
		{
			// Only RIA pages hold queue types; the first one whose Id matches the queue's type id
			// supplies the name.
			var queueTypeName = settingsModel.AppPages
				.Where(y => y is RIAPage)
				.Cast<RIAPage>()
				.SelectMany(y => y.Queues)
				.FirstOrDefault(y => y.Id == item.Queue.TypeId)?.Name;
			
			// The key is always present when settings and a queue are given; an unmatched queue
			// type gives an empty string.
			itemMember.Add(new FilterPrimitive<string>("queueTypeName", queueTypeName ?? string.Empty));
		}
			
		return context.AddMember(itemMember);
	}
}
