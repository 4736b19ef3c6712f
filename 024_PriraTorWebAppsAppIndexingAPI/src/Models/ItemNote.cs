/*
 * A note attached to an item, with its own id and timestamp, display fields (type, icon, title,
 * message), attached metadata, a priority and a sticky flag.
 */
using System;
using PriraTor.WebApps.API.Contracts.Shared.Metadata;

namespace PriraTor.WebApps.App.Indexing.API.Models
{
    public class ItemNote
    {
        public Guid Id { get; set; }
        public DateTimeOffset Timestamp { get; set; }
        public string Type { get; set; }
        public string Icon { get; set; }
        public string Message { get; set; }
        public string Title { get; set; }
        public MetadataItemModel[] Metadata { get; set; }
        public ItemNotePriority Priority { get; set; }
        public bool Sticky { get; set; }
    }
}
