/*
 * Query input for listing the pages of a queue-selection step, scoped to one item, its current
 * metadata and a text filter.
 */
using PriraTor.WebApps.API.Contracts.Shared.Metadata;
using MediatR;
using System;

namespace PriraTor.WebApps.App.Indexing.API.Models.Frontends.QueueSelection
{
    public class QueueSelectionFrontendPagesQuery
    {
        public Guid ItemId { get; set; }
        public MetadataItemModel[] Metadata { get; set; }
        public string Filter { get; set; }
    }
}
