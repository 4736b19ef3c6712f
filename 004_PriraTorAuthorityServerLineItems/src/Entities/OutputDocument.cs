using System;

namespace PriraTor.AuthorityServer.LineItems.Entities
{
    /// <summary>
    /// An output document of a grid profile; its settings live in CompactedData as one string.
    /// </summary>
    public class OutputDocument
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public DateTimeOffset CreatedTime { get; set; }
        public string CreatedBy { get; set; }
        public DateTimeOffset ModifiedTime { get; set; }
        public string ModifiedBy { get; set; }
        public int BuildVersion { get; set; }

        public string CompactedData { get; set; }

        public Guid ParentId { get; set; }
        public GridProfile Parent { get; set; }

        /// <summary>
        /// Concurrency stamp; an update carrying a stale value is rejected.
        /// </summary>
        public byte[] RowVersion { get; set; }
    }
}
