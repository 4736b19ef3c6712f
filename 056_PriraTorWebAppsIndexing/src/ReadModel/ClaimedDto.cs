/*
 * Read-model record of a claim: which user took the item, when, and its item link.
 */
using System;

namespace PriraTor.WebApps.Indexing.ReadModel
{
    public class ClaimedDto
    {
        public string UserId { get; set; }

        public DateTimeOffset Timestamp { get; set; }

        public ItemDto Item { get; set; }
        public Guid ItemId { get; set; }
    }
}
