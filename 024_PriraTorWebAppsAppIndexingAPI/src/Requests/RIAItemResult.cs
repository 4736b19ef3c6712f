/*
 * Holds the fields returned for one item in a result: identity, name, size, creation and optional
 * modification time, thumbnail, indexed flag and metadata.
 */
using System;
using PriraTor.WebApps.API.Contracts.Shared.Metadata;
using PriraTor.WebApps.App.Indexing.API.Models;

namespace PriraTor.WebApps.App.Indexing.API.Requests
{
    public class RIAItemResult
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public long Size { get; set; }

        public DateTimeOffset Created { get; set; }

        public DateTimeOffset? Modified { get; set; }

        public Thumbnail Thumbnail { get; set; }

        public bool IsIndexed { get; set; }
        
        /// <summary>
        /// Defaults to an empty array, so Metadata is not null when none is set.
        /// </summary>
        public MetadataItemModel[] Metadata { get; set; } = Array.Empty<MetadataItemModel>();
    }
}
