/*
 * Configures AutoMapper conversions between API metadata models and domain metadata items. Single,
 * collection and object kinds each map their model to the IMetaDataItem interface and their item
 * to the MetadataItemModel base. As redirects those abstract maps to the concrete pair, so mapping
 * by base type picks the concrete type at runtime. Collections and objects go through converter
 * classes, legacy grid and multiple items are first turned into collection items, and whole
 * collections are mapped element by element.
 */
namespace PriraTor.WebApps.Metadata.Serialization.Mapping
{
    using System.Collections.Generic;
    using System.Linq;
    using AutoMapper;
    using API.Contracts.Shared.Metadata;
    using PriraTor.WebApps.Metadata.Values;
    
    public class MetadataProfile : Profile
    {
        public MetadataProfile()
        {
            // Single
            CreateMap<SingleMetadataModel, IMetaDataItem>().As<SingleMetadataItem>();
            // Mapping an item to the shared base model makes AutoMapper use the SingleMetadataItem
            // to SingleMetadataModel map below, through the As redirect.
            CreateMap<SingleMetadataItem, MetadataItemModel>().As<SingleMetadataModel>();
            CreateMap<SingleMetadataItem, SingleMetadataModel>();
            CreateMap<SingleMetadataModel, SingleMetadataItem>();

            // Collection
            CreateMap<CollectionMetadataModel, IMetaDataItem>().As<CollectionMetadataItem>();
            CreateMap<CollectionMetadataItem, MetadataItemModel>().As<CollectionMetadataModel>();

            // Converters
            CreateMap<CollectionMetadataItem, CollectionMetadataModel>().ConvertUsing<CollectionModelToItemConverter>();
            CreateMap<CollectionMetadataModel, CollectionMetadataItem>().ConvertUsing<CollectionItemToModelConverter>();

            // Object
            CreateMap<ObjectMetadataModel, IMetaDataItem>().As<ObjectMetadataItem>();
            CreateMap<ObjectMetadataItem, MetadataItemModel>().As<ObjectMetadataModel>();
            CreateMap<ObjectMetadataItem, ObjectMetadataModel>().ConvertUsing<ObjectItemToModelConverter>();
            CreateMap<ObjectMetadataModel, ObjectMetadataItem>().ConvertUsing<ObjectModelToItemConverter>();

            // Attributes
            CreateMap<MetadataAttributeModel, IMetaDataItemAttribute>().As<MetaDataItemAttribute>();
            CreateMap<MetadataAttributeModel, MetaDataItemAttribute>();
            CreateMap<IMetaDataItemAttribute, MetadataAttributeModel>();
            
            // Legacy types
            addLegacyTypes();

            // The Select is lazy, so each item is mapped when the result is enumerated; mapping to
            // the base model lets the As redirects choose the concrete model.
            CreateMap<IMetadataCollection, IEnumerable<MetadataItemModel>>()
                .ConvertUsing((collection, models, ctx) => collection.Select(i => ctx.Mapper.Map<MetadataItemModel>(i)));

            CreateMap<IEnumerable<MetadataItemModel>, IMetadataCollection>()
                .ConvertUsing(modelsToCollection);
        }

        /// <summary>
        /// Legacy kinds have no model of their own: to reach MetadataItemModel they are first
        /// converted to a CollectionMetadataItem, which then follows the collection map through its
        /// As redirect.
        /// </summary>
        private void addLegacyTypes()
        {
            CreateMap<GridMetadataItem, CollectionMetadataItem>().ConvertUsing<GridToCollectionConverter>();
            
            CreateMap<GridMetadataItem, MetadataItemModel>()
                .ConvertUsing((item, model, ctx) => ctx.Mapper.Map<MetadataItemModel>(ctx.Mapper.Map<CollectionMetadataItem>(item)));
            
            CreateMap<MultipleMetadataItem, CollectionMetadataItem>().ConvertUsing<MultipleToCollectionConverter>();
            
            CreateMap<MultipleMetadataItem, MetadataItemModel>()
                .ConvertUsing((item, model, ctx) => ctx.Mapper.Map<MetadataItemModel>(ctx.Mapper.Map<CollectionMetadataItem>(item)));
        }

        /// <summary>
        /// With no destination a new MetadataCollection is built; given an existing collection, the
        /// mapped items are appended to it rather than replacing its contents.
        /// </summary>
        private IMetadataCollection modelsToCollection(IEnumerable<MetadataItemModel> models, IMetadataCollection collection, ResolutionContext ctx)
        {
            var items = models.Select(m => ctx.Mapper.Map<IMetaDataItem>(m));

            if (collection == null)
            {
                return new MetadataCollection(items);
            }

            foreach (var item in items)
            {
                collection.Add(item);
            }
            
            return collection;
        }
    }
}
