/*
 * Maps a core MultipleMetadataItem to a CollectionMetadataItem. It copies the name and attributes,
 * then turns each source value into a child SingleMetadataItem that holds only its value string
 * and attributes.
 */
using System.Linq;
using AutoMapper;
using PriraTor.WebApps.Metadata.Values;

namespace PriraTor.WebApps.API.Contracts.Shared.Metadata
{
    /// <summary>
    /// GenericConverter for 'locked' lists.. all string type. Manages the
    /// peculiarities of converting collections from PriraTor.WebApps.Core
    /// </summary>
    internal class MultipleToCollectionConverter : ITypeConverter<MultipleMetadataItem, CollectionMetadataItem>
    {
        public CollectionMetadataItem Convert(MultipleMetadataItem source, CollectionMetadataItem destination, 
            ResolutionContext context)
        {
            // A destination that AutoMapper supplies is reused, and children are appended to it.
            // Otherwise a new collection takes the source Id.
            destination ??= new CollectionMetadataItem(source.Id);
            destination.Name = source.Name;
            AttributeMapHelper.MapAttributes(source.Attributes, destination.Attributes);
            foreach (var sourceItem in source.Values)
            {
                // Every child gets the Id "value" and a null Name, so children are told apart only
                // by order and value.
                var item = new SingleMetadataItem("value", null)
                {
                    Name = null,
                    Value = sourceItem.Value
                };
                AttributeMapHelper.MapAttributes(sourceItem.Attributes, item.Attributes);
                destination.Add(item);
            }
            return destination;   
        }
    }
}
