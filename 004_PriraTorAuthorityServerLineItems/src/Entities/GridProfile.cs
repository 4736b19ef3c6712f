using System;
using System.Collections.Generic;

namespace PriraTor.AuthorityServer.LineItems.Entities
{
    /// <summary>
    /// A grid profile: the parent of the input and output documents that belong to it.
    /// </summary>
    public class GridProfile
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public DateTimeOffset CreatedTime { get; set; }
        public string CreatedBy { get; set; }
        public DateTimeOffset ModifiedTime { get; set; }
        public string ModifiedBy { get; set; }
        public int BuildVersion { get; set; }

        public List<InputDocument> InputDocuments { get; set; } = new List<InputDocument>();
        public List<OutputDocument> OutputDocuments { get; set; } = new List<OutputDocument>();

        /// <summary>
        /// Concurrency stamp; an update carrying a stale value is rejected.
        /// </summary>
        public byte[] RowVersion { get; set; }
    }
}
