/*
 * A named group of profiles with audit fields, holding its profiles through DiscoveryProfiles.
 */
using System;
using System.Collections.Generic;

namespace PriraTor.AuthorityServer.Discovery.Entities
{
    public class DiscoveryProfileSet
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public DateTimeOffset CreatedTime { get; set; }
        public string CreatedBy { get; set; }
        public DateTimeOffset ModifiedTime { get; set; }
        public string ModifiedBy { get; set; }
        public int BuildVersion { get; set; }

        public byte[] RowVersion { get; set; }

        public ICollection<DiscoveryProfile> DiscoveryProfiles { get; set; }

        /// <summary>
        /// True if the ids are equal or the names match ignoring case under the current culture, so
        /// "Default" matches "DEFAULT" whatever the id.
        /// </summary>
        public bool HasIdOrName(Guid id, string name) => Id == id || string.Equals(Name, name, StringComparison.CurrentCultureIgnoreCase);
    }
}
