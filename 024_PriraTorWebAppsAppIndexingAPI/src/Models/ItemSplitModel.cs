/*
 * Tree node for a split item: id, name, queue and status, with children that start as an empty
 * list, so a leaf has zero children rather than null.
 */
using System;
using System.Collections.Generic;

namespace PriraTor.WebApps.App.Indexing.API.Models
{
    public class ItemSplitModel
    {
        public Guid ItemId { get; set; }
        public string ItemName { get; set; }
        public Guid QueueId { get; set; }
        public ItemStatus Status { get; set; }
        public List<ItemSplitModel> Children { get; set; } = new List<ItemSplitModel>();
    }
}
