/*
 * Adds a "frontend" member to a filter context. Each metadata item is copied once with a null
 * argument, and copied again under a frontend's alias when the item's Id parses as a Guid matching
 * that frontend.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Util.Filter;

namespace PriraTor.WebApps.Indexing.Processing.ProcessingV2.Executors;

public static class FrontendMetadataExtensions
{
    public static FilterContextBuilder AddFrontends(this FilterContextBuilder context, IReadOnlyMetadataCollection? metadata, IEnumerable<IFrontEnd>? frontends = null)
    {
        if (metadata == null)
        {
            // Null metadata still adds the member, with an empty collection.
            return context.AddMember(MetadataObjectBuilder.For("frontend", MetadataCollection.Empty));
        }

        frontends ??= Enumerable.Empty<IFrontEnd>();
        // ToDictionary throws if two frontends share an Id.
        var frontendsById = frontends.ToDictionary(end => end.Id, end => end);


        var metadataCollection = new MetadataCollection(null);

        foreach (var item in metadata)
        {
            metadataCollection.Add(item.Clone(null));

            // Items with non-Guid Ids or unmatched frontends keep only the null-argument copy.
            if (!Guid.TryParse(item.Id, out var id) || !frontendsById.TryGetValue(id, out var frontend))
            {
                continue;
            }

            metadataCollection.Add(item.Clone(frontend.Alias));
        }

        return context.AddMember(MetadataObjectBuilder.For("frontend", metadataCollection));
    }
}
