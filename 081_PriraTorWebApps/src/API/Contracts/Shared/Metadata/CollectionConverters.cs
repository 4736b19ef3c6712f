using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;

namespace PriraTor.WebApps.API.Contracts.Shared.Metadata
{
    /// <summary>
    /// Collection item to its API model (the name follows MetadataProfile's registration).
    /// </summary>
    internal class CollectionModelToItemConverter : ITypeConverter<CollectionMetadataItem, CollectionMetadataModel>
    {
        public CollectionMetadataModel Convert(CollectionMetadataItem source, CollectionMetadataModel destination, ResolutionContext context)
        {
            return new CollectionMetadataModel
            {
                Id = source.Id,
                Name = source.Name,
                Attributes = context.Mapper.Map<MetadataAttributeModel[]>(source.Attributes),
                Values = source.Select(child => context.Mapper.Map<MetadataItemModel>(child)).ToArray()
            };
        }
    }

    /// <summary>
    /// Collection API model to its item; children keep their own concrete item types.
    /// </summary>
    internal class CollectionItemToModelConverter : ITypeConverter<CollectionMetadataModel, CollectionMetadataItem>
    {
        public CollectionMetadataItem Convert(CollectionMetadataModel source, CollectionMetadataItem destination, ResolutionContext context)
        {
            return new CollectionMetadataItem(source.Id, context.Mapper.Map<IMetaDataItem[]>(source.Values ?? new MetadataItemModel[0]))
            {
                Name = source.Name,
                Attributes = context.Mapper.Map<List<IMetaDataItemAttribute>>(source.Attributes)
            };
        }
    }

    /// <summary>
    /// A legacy grid becomes a collection of object items, one per row, holding that row's columns.
    /// </summary>
    internal class GridToCollectionConverter : ITypeConverter<GridMetadataItem, CollectionMetadataItem>
    {
        public CollectionMetadataItem Convert(GridMetadataItem source, CollectionMetadataItem destination, ResolutionContext context)
        {
            destination ??= new CollectionMetadataItem(source.Id);
            destination.Name = source.Name;
            AttributeMapHelper.MapAttributes(source.Attributes, destination.Attributes);
            foreach (var row in source.Rows)
            {
                var item = new ObjectMetadataItem("row");
                AttributeMapHelper.MapAttributes(row.Attributes, item.Attributes);
                foreach (var column in row.Columns)
                {
                    item.Add(column);
                }

                destination.Add(item);
            }

            return destination;
        }
    }

    internal static class AttributeMapHelper
    {
        /// <summary>
        /// Copies each source attribute into the destination as a new attribute.
        /// </summary>
        public static void MapAttributes(IEnumerable<IMetaDataItemAttribute> source, ICollection<IMetaDataItemAttribute> destination)
        {
            if (source == null)
            {
                return;
            }

            foreach (var attribute in source)
            {
                destination.Add(new MetaDataItemAttribute(attribute.Key, attribute.Value));
            }
        }
    }
}
