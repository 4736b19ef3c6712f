/*
 * One recycled item: an item id and a file id, display names for item, page and queue, and
 * creation and deletion times.
 */
using System;

namespace PriraTor.WebApps.Administration.API.Models.Management.Indexing.Recycling
{
    public class RecycleItemModel
    {
        public Guid ItemId { get; set; }
        public Guid FileId { get; set; }
        public string? ItemName { get; set; }
        public string? PageName { get; set; }
        public string? QueueName { get; set; }
        public DateTimeOffset Created { get; set; }
        public DateTimeOffset DeletedOn { get; set; }
    }
}
