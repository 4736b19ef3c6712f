/*
 * Maps an ObjectMetadataModel back to a core ObjectMetadataItem. It builds the item from Id, Name
 * and mapped attributes, then maps the children to IMetaDataItem and adds them one at a time.
 */
using System.Collections.Generic;
using AutoMapper;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;

namespace PriraTor.WebApps.API.Contracts.Shared.Metadata
{
    internal class ObjectModelToItemConverter : ITypeConverter<ObjectMetadataModel, ObjectMetadataItem>
    {
        public ObjectMetadataItem Convert(ObjectMetadataModel source, ObjectMetadataItem? destination, 
            ResolutionContext context)
        {
            // The supplied destination is ignored, so every call returns a new item.
            var result = new ObjectMetadataItem(source.Id)
            {
                Name = source.Name,
                Attributes = context.Mapper.Map<List<IMetaDataItemAttribute>>(source.Attributes)
            };
            // Children go through Add rather than being assigned as a collection.
            foreach (var child in context.Mapper.Map<IMetaDataItem[]>(source.Values))
                result.Add(child);
            return result;
        }
    }
}
