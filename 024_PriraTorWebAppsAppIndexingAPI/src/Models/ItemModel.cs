/*
 * Lightweight item holding name and metadata entries; unlike ItemDetail, its Id is a string rather
 * than a Guid.
 */
using AutoMapper;
using PriraTor.WebApps.API.Contracts.Shared.Metadata;
using PriraTor.WebApps.Indexing.Domain.Aggregates.Item;

namespace PriraTor.WebApps.App.Indexing.API.Models
{
    public class ItemModel
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public MetadataItemModel[] Metadata { get; set; }
    }
}
