/*
 * One named, ordered profile with audit fields, a build version and a string payload, belonging to
 * a single profile set.
 */
using System;

namespace PriraTor.AuthorityServer.Discovery.Entities
{
    public class DiscoveryProfile
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public int Position { get; set; }
        public DateTimeOffset CreatedTime { get; set; }
        public string CreatedBy { get; set; }
        public DateTimeOffset ModifiedTime { get; set; }
        public string ModifiedBy { get; set; }
        public int BuildVersion { get; set; }

        public string CompactedData { get; set; }

        /// <summary>
        /// A non-nullable Guid, so a profile always carries a parent id, which Parent mirrors as an
        /// object.
        /// </summary>
        public Guid ParentId { get; set; }
        public DiscoveryProfileSet Parent { get; set; }

        public byte[] RowVersion { get; set; }
    }
}
