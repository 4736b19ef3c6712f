/*
 * Walks a bundle's metadata tree, where collection and object items hold child items and single
 * items are leaves. The helpers collect attachment IDs, find the top-level entry tied to an ID,
 * and flatten the tree into its leaves. Every walk is depth-first and keeps child order.
 * GetAttachmentIdsFromMetadata and FlattenMetadata recurse through themselves, while the ID search
 * recurses through a private matcher.
 */
using System.Collections.Generic;
using System.Linq;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Util.Metadata
{
    public static class MetadataHelpers
    {
        public static List<string> GetAttachmentIdsFromMetadata(IMetaDataItem item, ILogger logger)
        {
            var ids = new List<string>();

            // Only single items yield IDs; containers add their children's IDs in order, and any
            // other item type adds nothing beyond a warning. Example: a collection holding two
            // single items gives a two-element list.
            switch(item)
            {
                case SingleMetadataItem singleItem:
                    ids.Add(getAttachmentId(singleItem));
                    break;
                case CollectionMetadataItem collection:
                    foreach (var metadataItem in collection)
                    {
                        ids.AddRange(GetAttachmentIdsFromMetadata(metadataItem, logger));
                    }
                    break;
                case ObjectMetadataItem objItem:
                    foreach (var metadataItem in objItem)
                    {
                        ids.AddRange(GetAttachmentIdsFromMetadata(metadataItem, logger));
                    }
                    break;
                default:
                    logger.LogWarning("Unsupported metadata type, skipping attachment");
                    break;
            }

            return ids;
        }

        public static IMetaDataItem FindAttachmentMetadataItemWithId(
            IMetadataCollection bundleMetadata,
            string attachmentId,
            ILogger logger)
        {
            // Only top-level items are returned: if a nested leaf has the ID, the outermost
            // container holding it comes back, not the leaf. Example: collection C containing
            // single item S with Id "a" yields C for "a". Null means no match anywhere.
            foreach (var item in bundleMetadata)
            {
                var metadataItem = checkIfMetadataItemIsMatch(item, attachmentId);
                if (metadataItem is not null)
                {
                    return metadataItem;
                }
            }

            return null;
        }

        private static IMetaDataItem checkIfMetadataItemIsMatch(IMetaDataItem item, string attachmentId)
        {
            switch (item)
            {
                case SingleMetadataItem singleItem:
                    // Single items are compared by their Id here, not by their attachmentId
                    // attribute.
                    if(singleItem.Id == attachmentId) return singleItem;
                    break;
                case CollectionMetadataItem collection:
                    if (collection.Id == attachmentId) return collection;
                    foreach (var childItem in collection)
                    {
                        if(checkIfMetadataItemIsMatch(childItem, attachmentId) is not null) return collection;
                    }
                    break;
                case ObjectMetadataItem objItem:
                    if (objItem.Id == attachmentId) return objItem;
                    foreach (var childItem in objItem)
                    {
                        if (checkIfMetadataItemIsMatch(childItem, attachmentId) is not null) return objItem;
                    }
                    break;
                
            }

            return null;
        }

        private static string getAttachmentId(SingleMetadataItem metadata)
        {
            // The attachmentId attribute takes precedence; without it the item's own Value is
            // taken as the ID.
            var attachmentIdAttribute = metadata.Attributes.FirstOrDefault(m => m.Key == "attachmentId");
            return attachmentIdAttribute == null ? metadata.Value : attachmentIdAttribute.Value;
        }

        public static IEnumerable<IMetaDataItem> FlattenMetadata(IEnumerable<IMetaDataItem> metadata)
        {
            // Lazy iterator: containers are never yielded themselves, only their non-container
            // descendants, and each enumeration walks the tree again.
            foreach (var element in metadata)
            {
                switch (element)
                {
                    case CollectionMetadataItem collection:
                        foreach (var item in FlattenMetadata(collection))
                        {
                            yield return item;
                        }

                        break;
                    case ObjectMetadataItem objectItem:
                        foreach (var item in FlattenMetadata(objectItem))
                        {
                            yield return item;
                        }

                        break;
                    default:
                        yield return element;
                        break;
                }
            }
        }
    }
}
