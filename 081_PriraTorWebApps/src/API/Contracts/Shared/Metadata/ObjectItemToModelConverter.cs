/*
 * Maps a core ObjectMetadataItem to an ObjectMetadataModel, passing attributes and children
 * through the same mapper.
 */
using AutoMapper;
using PriraTor.WebApps.Metadata.Values;

namespace PriraTor.WebApps.API.Contracts.Shared.Metadata
{
    internal class ObjectItemToModelConverter : ITypeConverter<ObjectMetadataItem, ObjectMetadataModel>
    {
        public ObjectMetadataModel Convert(ObjectMetadataItem source, ObjectMetadataModel destination, ResolutionContext context)
        {
            // The destination is ignored and a new model is returned each time. Values come from
            // mapping the whole source item to MetadataItemModel[], so the mapper configuration
            // must define that mapping.
            return new ObjectMetadataModel
            {
                Id = source.Id,
                Name = source.Name,
                Attributes = context.Mapper.Map<MetadataAttributeModel[]>(source.Attributes),
                Values = context.Mapper.Map<MetadataItemModel[]>(source)
            };
        }
    }
}
