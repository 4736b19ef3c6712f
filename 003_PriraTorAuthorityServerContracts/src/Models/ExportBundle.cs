/*
 * Packs discovery profile sets and grid profiles for export, tagged with a Version string. The
 * properties are init-only, so they can be set only when the object is created.
 */
using System;
using System.Collections.Generic;
using PriraTor.AuthorityServer.Contracts.Discovery;
using PriraTor.AuthorityServer.Contracts.LineItems;

namespace PriraTor.AuthorityServer.Contracts.Models
{
    public class ExportBundle
    {
        public const string CurrentVersion = "1.0";
        
        public string Version { get; init; }
        public List<DiscoveryProfileSet> DiscoveryProfileSets { get; init; }
        public List<GridProfile> GridProfiles { get; init; }
    }
}
