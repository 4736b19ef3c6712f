/*
 * Read-model row for a stored file: name, size and timestamps, with an optional Cached time and a
 * link to its item.
 */
using System;

namespace PriraTor.WebApps.Indexing.ReadModel
{
    public class FileDto
    {
        public Guid Id { get; set; }
        
        public string Name { get; set; }
        
        public DateTimeOffset Created { get; set; }
        
        public DateTimeOffset Updated { get; set; }
        
        public DateTimeOffset? Cached { get; set; }

        public long Size { get; set; }

        public Guid ItemId { get; set; }

        public ItemDto Item { get; set; }
    }
}
