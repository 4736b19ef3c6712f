/*
 * Holds an item id, a file id and two item names as settable properties.
 */
using System;

namespace PriraTor.WebApps.Indexing.Services
{
    public class SplitItemResult
    {
        public Guid ItemId { get; set; }
        public Guid FileId { get; set; }
        public string NewItemName { get; set; }
        public string OriginalItemName { get; set; }
    }
}
