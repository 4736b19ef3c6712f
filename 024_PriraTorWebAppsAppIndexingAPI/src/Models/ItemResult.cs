/*
 * Listing entry for an item: string id, name, size, creation time and thumbnail bytes; Created is
 * a DateTime, not a DateTimeOffset.
 */
using System;

namespace PriraTor.WebApps.App.Indexing.API.Models
{
    public class ItemResult
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public long Size { get; set; }
        public DateTime Created { get; set; }
        public byte[] Thumbnail { get; set; }
    }
}
