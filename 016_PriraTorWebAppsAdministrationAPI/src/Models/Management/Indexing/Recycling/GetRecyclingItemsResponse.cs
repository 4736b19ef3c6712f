/*
 * Recycled item listing with a count kept apart from Results, which starts as an empty list.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.Administration.API.Models.Management.Indexing.Recycling;

public class GetRecyclingItemsResponse
{
    public int Count { get; set; }
    public List<RecycleItemModel> Results { get; set; } = new();
}
