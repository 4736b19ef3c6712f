/*
 * Extension methods that merge, deep-clone, test and flatten trees of metadata items built from
 * single values, collections, objects and the older grid and multiple items. The merge methods
 * walk the source collection and write into the target through its id indexer, so they change and
 * return the same target instance. MergeDifferences goes a level deeper when both sides hold the
 * same kind of item: it rebuilds collections and objects through the private map methods, which
 * reuse an existing single item when metadataEqual finds its value unchanged. Cloning goes through
 * getDeepClonedValue, which CloneDeep, CloneItemDeep, Clone and ToObject all reach. Flatten turns
 * a tree into single items whose ids record their path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.WebApps.Metadata.Values;

namespace PriraTor.WebApps.Metadata
{
    public static class MetadataExtensions
    {
        /// <summary>
        /// Overwrites or adds each source item in the target by id, with no deeper merge; target
        /// items whose id is absent from the source stay as they are. A null source returns the
        /// target untouched.
        /// </summary>
        public static IMetadataCollection Merge(this IMetadataCollection target, IMetadataCollection source)
        {
            if (source == null)
            {
                return target;
            }

            foreach (var item in source)
            {
                target[item.Id] = item;
            }

            return target;
        }

        /// <summary>
        /// Merges source into target. Only sets metadata in target, in new data comes back without metadata on an item it was set with, it won't be removed
        /// </summary>
        /// <param name="target"></param>
        /// <param name="source"></param>
        /// <returns></returns>
        public static IMetadataCollection MergeDifferences(this IMetadataCollection target, IMetadataCollection source)
        {
            if (source == null)
            {
                return target;
            }

            foreach (var item in source)
            {
                // Existence is tested by scanning the target for a matching id, so an id the
                // target lacks goes straight to the plain overwrite at the end of the loop.
                var existingItemExists = target.Any(y => y.Id == item.Id);

                // Items new to the target, pairs of different kinds such as a single against an
                // object, and grid or multiple items skip the deeper merge and are stored as given
                // by the overwrite after this block.
                if (existingItemExists)
                {
                    if (item != null)
                    {
                        // found existing item of same name, need to merge it at a deeper level
                        if (item is SingleMetadataItem newSingleItem && target[item.Id] is SingleMetadataItem existingSingleItem)
                        {
                            // On a match target[item.Id] is reassigned even when the map returned
                            // the existing instance, which leaves that entry effectively
                            // unchanged.
                            if (mapSingleMetadataItem(newSingleItem, existingSingleItem, out var newMetadataItem))
                            {
                                if (newMetadataItem != null)
                                {
                                    target[item.Id] = newMetadataItem;
                                }
                                // The map methods always set output and return true, so a matched
                                // pair of the same kind never reaches the plain overwrite below.
                                continue;
                            }
                        }
                        else if (item is CollectionMetadataItem newCollectionItem && target[item.Id] is CollectionMetadataItem existingCollectionItem)
                        {
                            // Both sides are collections, so the target entry is replaced by a
                            // newly built collection whose children come only from the new side. A
                            // child that exists only in the stored collection is dropped at this
                            // depth, unlike target items at the top level.
                            if (mapCollectionMetadataItem(newCollectionItem, existingCollectionItem, out var newMetadataItem))
                            {
                                if (newMetadataItem != null)
                                {
                                    target[item.Id] = newMetadataItem;
                                }
                                continue;
                            }
                        }
                        else if (item is ObjectMetadataItem newObjectItem && target[item.Id] is ObjectMetadataItem existingObjectItem)
                        {
                            // Objects are rebuilt the same way as collections, taking the new
                            // side's id, name, entity type and cloned attributes.
                            if (mapObjectMetadataItem(newObjectItem, existingObjectItem, out var newMetadataItem))
                            {
                                if (newMetadataItem != null)
                                {
                                    target[item.Id] = newMetadataItem;
                                }
                                continue;
                            }
                        }
                    }
                }

                // defaults to just overwrite whatever is there
                target[item.Id] = item;
            }

            return target;
        }

        /// <summary>
        /// Builds a fresh collection with the new side's id, name and cloned attributes, then adds
        /// one child for each new-side child in the new side's order. The existing collection is
        /// consulted only to find a partner with the same id for each child.
        /// </summary>
        private static bool mapCollectionMetadataItem(CollectionMetadataItem newMetadata, CollectionMetadataItem existingMetadata, out IMetaDataItem output)
        {
            var newCollectionMetadataItem = new CollectionMetadataItem(newMetadata.Id)
            {
                Name = newMetadata.Name,
                Attributes = newMetadata.Attributes.Select(cloneAttribute).ToList()
            };

            foreach (var newItem in newMetadata)
            {
                // The first existing child with the same id is the partner; later duplicates on
                // the existing side are never compared.
                var existingItem = existingMetadata.FirstOrDefault(x => x.Id == newItem.Id);
                if (existingItem == null)
                {
                    // doesnt exist in current, clone and add it
                    newCollectionMetadataItem.Add(newItem.Clone());
                    continue;
                }
                // Partners are merged only when their runtime types match exactly, so the casts in
                // the switch below cannot fail.
                if (!newItem.GetType().Equals(existingItem.GetType()))
                {
                    // different type, clone and add it
                    newCollectionMetadataItem.Add(newItem.Clone());
                    continue;
                }

                // A child of any other type (grid or multiple) is copied whole from the new side.
                switch (newItem)
                {
                    // Nested collections and objects recurse, so the rule that only new-side
                    // children survive applies at every depth. The bool results are ignored
                    // because these methods always set output and return true.
                    case CollectionMetadataItem arg2:
                        mapCollectionMetadataItem(arg2, (CollectionMetadataItem)existingItem, out var newMappedCollectionValue);
                        newCollectionMetadataItem.Add(newMappedCollectionValue);
                        break;
                    case ObjectMetadataItem arg3:
                        mapObjectMetadataItem(arg3, (ObjectMetadataItem)existingItem, out var newMappedObjectValue);
                        newCollectionMetadataItem.Add(newMappedObjectValue);
                        break;
                    // A single child is added as-is: the existing instance when metadataEqual
                    // holds, otherwise the new one. Neither is cloned, so the rebuilt tree shares
                    // those nodes with its inputs.
                    case SingleMetadataItem arg:
                        mapSingleMetadataItem(arg, (SingleMetadataItem)existingItem, out var newMappedSingleValue);
                        newCollectionMetadataItem.Add(newMappedSingleValue);
                        break;
                    default:
                        newCollectionMetadataItem.Add(newItem.Clone());
                        break;
                }
            }

            output = newCollectionMetadataItem;

            return true;
        }

        /// <summary>
        /// Mirrors mapCollectionMetadataItem for objects and also copies EntityType from the new
        /// side; children are matched, recursed into or cloned by the same rules.
        /// </summary>
        private static bool mapObjectMetadataItem(ObjectMetadataItem newMetadata, ObjectMetadataItem existingMetadata, out IMetaDataItem output)
        {
            var newObjectMetadataItem = new ObjectMetadataItem(newMetadata.Id)
            {
                Name = newMetadata.Name,
                EntityType = newMetadata.EntityType,
                Attributes = newMetadata.Attributes.Select(cloneAttribute).ToList()
            };

            foreach (var newItem in newMetadata)
            {
                var existingItem = existingMetadata.FirstOrDefault(x => x.Id == newItem.Id);
                if (existingItem == null)
                {
                    // doesnt exist in current, clone and add it
                    newObjectMetadataItem.Add(newItem.Clone());
                    continue;
                }
                if (!newItem.GetType().Equals(existingItem.GetType()))
                {
                    // different type, clone and add it
                    newObjectMetadataItem.Add(newItem.Clone());
                    continue;
                }

                switch (newItem)
                {
                    case CollectionMetadataItem arg2:
                        mapCollectionMetadataItem(arg2, (CollectionMetadataItem)existingItem, out var newMappedCollectionValue);
                        newObjectMetadataItem.Add(newMappedCollectionValue);
                        break;
                    case ObjectMetadataItem arg3:
                        mapObjectMetadataItem(arg3, (ObjectMetadataItem)existingItem, out var newMappedObjectValue);
                        newObjectMetadataItem.Add(newMappedObjectValue);
                        break;
                    case SingleMetadataItem arg:
                        mapSingleMetadataItem(arg, (SingleMetadataItem)existingItem, out var newMappedSingleValue);
                        newObjectMetadataItem.Add(newMappedSingleValue);
                        break;
                    default:
                        newObjectMetadataItem.Add(newItem.Clone());
                        break;
                }
            }

            output = newObjectMetadataItem;
            return true;
        }

        /// <summary>
        /// Returns the existing instance when metadataEqual says the values match, otherwise the
        /// new instance, so the new item's attributes are lost whenever the values are equal.
        /// Example: an existing "A\r\nB" and a new "A\nB" compare equal, and the existing item is
        /// returned.
        /// </summary>
        private static bool mapSingleMetadataItem(SingleMetadataItem newMetadata, SingleMetadataItem existingMetadata, out IMetaDataItem output)
        {
            output = newMetadata;

            if (metadataEqual(newMetadata, existingMetadata))
            {
                output = existingMetadata;
            }

            return true;
        }

        /// <summary>
        /// Fills gaps in the target from the source without replacing populated data. With
        /// checkHasValue false, a source item is written only where the target indexer yields null
        /// for that id. With it true, a source item is written wherever the target entry has no
        /// value by MetadataHasValue. A source item without a value is never written either way.
        /// </summary>
        public static IMetadataCollection MergePopulatedItems(this IMetadataCollection target, IMetadataCollection source, bool checkHasValue = false)
        {
            if (source == null)
            {
                return target;
            }

            foreach (var item in source)
            {
                // We are merging this source (e.g. extracted) into the target (e.g. stored), but only when:
                // - the target hasn't got a value (if checkHasValue true)
                // OR
                // - the target value doesn't exist
                // AND
                // - the source item has a value
                if (checkHasValue)
                {
                    // Example: the target holds single "total" with Value "" and the source holds
                    // "total" with "12". With checkHasValue true the target entry is replaced; the
                    // else branch below keeps "" because the entry is not null.
                    if (!MetadataHasValue(target[item.Id]) && MetadataHasValue(source[item.Id]))
                    {
                        target[item.Id] = item;
                    }
                }
                else if (target[item.Id] == null && MetadataHasValue(source[item.Id]))
                {
                    target[item.Id] = item;
                }
            }

            return target;
        }

        /// <summary>
        /// Returns a new collection holding a deep clone of each item in source order; a null
        /// source gives MetadataCollection.Empty instead of throwing.
        /// </summary>
        public static IMetadataCollection CloneDeep(this IEnumerable<IMetaDataItem> source)
        {
            if (source == null)
            {
                return MetadataCollection.Empty;
            }

            return new MetadataCollection(source.Select(arg => arg.getDeepClonedValue()));
        }

        /// <summary>
        /// Only the children are deep-cloned: the result comes from the parameterless constructor,
        /// so it has no id, no name and an empty attribute list whatever the source had.
        /// </summary>
        public static CollectionMetadataItem CloneItemDeep(this CollectionMetadataItem source)
        {
            var items = source.Select(arg => arg.getDeepClonedValue());
            var collection = new CollectionMetadataItem();
            foreach (var item in items)
            {
                collection.Add(item);
            }
            return collection;
        }

        public static IMetadataCollection CloneDeep(this IMetadataCollection source)
        {
            if (source == null)
            {
                return MetadataCollection.Empty;
            }

            // The cast selects the IEnumerable overload above; without it overload resolution
            // would pick this method again and recurse without end.
            return ((IEnumerable<IMetaDataItem>)source).CloneDeep();
        }

        /// <summary>
        /// A non-null newId replaces only the root item's id; every descendant keeps its own id.
        /// </summary>
        public static IMetaDataItem Clone(this IMetaDataItem item, string? newId = null)
        {
            return item.getDeepClonedValue(newId);
        }

        /// <summary>
        /// Two items count as equal only when both are single items with non-null values that match
        /// ordinally after each CRLF is turned into LF. Where both also carry a boundingRegions
        /// attribute, those attribute values must be equal too. Collections, objects and other
        /// kinds always compare unequal here.
        /// </summary>
        private static bool metadataEqual(IMetaDataItem source, IMetaDataItem target)
        {
            if (source == null || target == null)
            {
                return false;
            }

            // some extra checks around bounding region attributes as these cause false diffs
            if (source.Attributes.Any(y => string.Equals(y.Key, "boundingRegions", StringComparison.InvariantCultureIgnoreCase)))
            {
                // The key match ignores case. If only one side has boundingRegions, the attribute
                // plays no part and the values alone decide.
                if (target.Attributes.Any(y => string.Equals(y.Key, "boundingRegions", StringComparison.InvariantCultureIgnoreCase)))
                {
                    var sourceBoundingRegions = source.Attributes.FirstOrDefault(y => string.Equals(y.Key, "boundingRegions", StringComparison.InvariantCultureIgnoreCase));
                    var targetBoundingregions = target.Attributes.FirstOrDefault(y => string.Equals(y.Key, "boundingRegions", StringComparison.InvariantCultureIgnoreCase));
                    if (sourceBoundingRegions.Value != targetBoundingregions.Value)
                    {
                        return false;
                    }
                }
            }

            string? sourceValue = null;
            if (source is SingleMetadataItem sourceSingleMetadata)
            {
                sourceValue = sourceSingleMetadata.Value?.Replace("\r\n", "\n");
            }
            string targetValue = null;
            if (target is SingleMetadataItem targetSingleMetadata)
            {
                targetValue = targetSingleMetadata.Value?.Replace("\r\n", "\n");
            }

            // Two null values count as different, so mapSingleMetadataItem never reuses a single
            // item that has no value.
            return sourceValue != null && targetValue != null && string.Equals(sourceValue, targetValue);
        }

        /// <summary>
        /// A null item, a null or empty string value, an empty collection, object, grid or multiple
        /// item, and any unrecognised type all count as having no value; a whitespace-only string
        /// counts as a value.
        /// </summary>
        public static bool MetadataHasValue(IMetaDataItem? arg)
        {
            if (arg is null)
            {
                return false;
            }

            switch (arg)
            {
                case CollectionMetadataItem arg2:
                    return arg2.Any();
                case ObjectMetadataItem arg3:
                    return arg3.Any();
                case SingleMetadataItem arg1:
                    return !String.IsNullOrEmpty(arg1.Value);
                case GridMetadataItem arg4:
                    return arg4.Rows.Any();
                case MultipleMetadataItem arg5:
                    return arg5.Values.Any();
                default:
                  return false;
            }
        }

        /// <summary>
        /// Builds a new tree of the same shape for each supported kind, recursing into collection
        /// and object children and grid columns and copying attributes through cloneAttribute. The
        /// newId, when given, applies only to the returned root. Any other kind throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private static IMetaDataItem getDeepClonedValue(this IMetaDataItem arg, string? newId = null)
        {
            switch (arg)
            {
                case CollectionMetadataItem collection:
                    return new CollectionMetadataItem(
                        newId ?? collection.Id,
                        collection.Select(arg1 => arg1.getDeepClonedValue()))
                    {
                        Attributes = collection.Attributes.Select(cloneAttribute).ToList(),
                        Name = collection.Name
                    };
                case GridMetadataItem grid:
                    return new GridMetadataItem
                    {
                        Id =  newId ?? grid.Id,
                        Name = grid.Name,
                        Attributes = grid.Attributes.Select(cloneAttribute).ToList(),
                        Rows = grid.Rows.Select(item => new GridRowMetadataItem(item.Columns.Select(arg1 => arg1.getDeepClonedValue()))).ToList()
                    };
                case MultipleMetadataItem multiple:
                    return new MultipleMetadataItem(newId ?? multiple.Id)
                    {
                        Name = multiple.Name,
                        Attributes = multiple.Attributes.Select(cloneAttribute).ToList(),
                        Values = multiple.Values.Select(value => new MultipleMetadataItemValue(value.Value) { Attributes = value.Attributes.Select(cloneAttribute).ToList() }).ToList()
                    };
                case ObjectMetadataItem obj:
                    var newValue = new ObjectMetadataItem(newId ?? obj.Id)
                    {
                        Attributes = obj.Attributes.Select(cloneAttribute).ToList(),
                        EntityType = obj.EntityType,
                        Name = obj.Name
                    };

                    foreach (var item in obj)
                    {
                        newValue.Add(item.getDeepClonedValue());
                    }

                    return newValue;
                case SingleMetadataItem single:
                    return new SingleMetadataItem(newId ?? single.Id)
                    {
                        Name = single.Name,
                        Attributes = single.Attributes.Select(cloneAttribute).ToList(),
                        Value = single.Value
                    };
                default:
                    throw new ArgumentOutOfRangeException("Unknown metadata type");
            }
        }

        /// <summary>
        /// Copies an attribute into a new MetaDataItemAttribute with the same key and value, so
        /// adding, removing or replacing attributes on a clone leaves the source's attributes as
        /// they were.
        /// </summary>
        private static IMetaDataItemAttribute cloneAttribute(IMetaDataItemAttribute arg)
        {
            return new MetaDataItemAttribute(arg.Key, arg.Value);
        }

        /// <summary>
        /// Wraps a deep clone of every top-level item in a new object whose id defaults to "data".
        /// A null collection falls back to MetadataCollection.Empty through CloneDeep rather than
        /// throwing.
        /// </summary>
        public static ObjectMetadataItem ToObject(this IMetadataCollection metadata, string id = null)
        {
            var output = new ObjectMetadataItem(id ?? "data");
            var collection = ((IEnumerable<IMetaDataItem>)metadata).CloneDeep();
            foreach (var item in collection)
            {
                output.Add(item);
            }
            return output;
        }

        /// <summary>
        /// Lazily turns an item into single items whose ids are paths, so the switch runs only when
        /// the result is enumerated. That includes its exception for grid, multiple and other
        /// kinds.
        /// </summary>
        public static IEnumerable<SingleMetadataItem> Flatten(this IMetaDataItem item)
        {
            switch (item)
            {
                case CollectionMetadataItem collection:
                    // The index counts leaves across the whole collection, not children, and
                    // replaces each leaf's own path. Example: collection "lines" holding two
                    // objects with two singles each yields ids "lines/0" to "lines/3".
                    var index = 0;
                    foreach (var flatten in collection.SelectMany(child => child.Flatten()))
                    {
                        var id = $"{collection.Id}/{index}";
                        // Each leaf becomes a new SingleMetadataItem with the leaf's name and
                        // value. Its attributes are the leaf's followed by the collection's, with
                        // duplicates dropped by Union's default equality.
                        yield return new SingleMetadataItem(id, flatten.Value)
                        {
                            Name = flatten.Name,
                            Attributes = flatten.Attributes.Union(collection.Attributes).ToList()
                        };
                        index++;
                    }

                    break;
                case ObjectMetadataItem obj:
                    foreach (var flatten in obj.SelectMany(child => child.Flatten()))
                    {
                        // An object's id prefixes each child path, so object "data" holding
                        // collection "lines" from the example above gives "data/lines/0".
                        var id = obj.Id + "/" + flatten.Id;
                        yield return new SingleMetadataItem(id, flatten.Value)
                        {
                            Name = flatten.Name,
                            Attributes = flatten.Attributes.Union(obj.Attributes).ToList()
                        };
                    }

                    break;
                case SingleMetadataItem single:
                    // A single item is yielded as the same instance, unchanged; only leaves
                    // reached through a container are rebuilt.
                    yield return single;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(item));
            }
        }

        /// <summary>
        /// Concatenates the flattened leaves of each top-level item in order, with each path rooted
        /// at that top-level item's id.
        /// </summary>
        public static IEnumerable<SingleMetadataItem> Flatten(this IMetadataCollection collection)
        {
            return collection.Select(item => item.Flatten()).SelectMany(items => items);
        }
    }
}
