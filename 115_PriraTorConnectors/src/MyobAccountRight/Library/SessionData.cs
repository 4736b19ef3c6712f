using System.Collections.Generic;
using PriraTor.Connectors.Shared.Core.Cache;
using MYOB.AccountRight.SDK.Contracts;

namespace PriraTor.Connectors.MyobAccountRight.Library
{
    /// <summary>
    /// Stores state data for a single connector-to-host connection session.
    /// </summary>
    internal class SessionData
    {
        /// <summary>
        /// Cache of <see cref="CompanyFile"/> entries.
        /// </summary>
        public IList<CompanyFile>? CompanyFilesCache { get; set; }

        /// <summary>
        /// Caches for picklist and link data, indexed by company file ID.
        /// </summary>
        public Dictionary<string, CacheManager> ClientCache { get; } = new Dictionary<string, CacheManager>();
    }
}
