/*
 * Converts metadata items into filter data trees. Items sharing an Id become one collection named
 * by that Id; single values become string primitives carrying their name and attributes; objects
 * become nested objects; and collections become collections of their converted children. For and
 * ForObject wrap the converted members in a named object, and ForSingleItem converts one item by
 * its own kind. getMetadataMembers is an iterator that recurses through nested objects and
 * collections, so conversion runs as results are enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Util.Filter.Data;

namespace PriraTor.WebApps.Util.Filter;

public static class MetadataObjectBuilder
{
    public static IFilterData For(string name, IReadOnlyMetadataCollection metadata)
    {
        return new FilterObjectData(name, getMetadataMembers(metadata));
    }

    /// <summary>An object with no members, so its placeholders resolve to nothing.</summary>
    public static IFilterData For(string name) => For(name, new MetadataCollection());

    public static IFilterData ForObject(string name, ObjectMetadataItem metadata)
    {
        return new FilterObjectData(name, getMetadataMembers(metadata));
    }

    /// <summary>
    /// A collection whose first element is itself a collection is read through that inner
    /// collection only: for [[a, b], [c]] the result holds entries for a and b. A single value with
    /// a null Value becomes an empty string, and any other item type throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public static IFilterData ForSingleItem(string name, IMetaDataItem metadataItem)
    {
        return metadataItem switch
        {
            CollectionMetadataItem collectionRootMetadataItem
                => collectionRootMetadataItem.Any() &&
                   collectionRootMetadataItem.First() is CollectionMetadataItem firstCollectionItem
                    ? new FilterCollectionData(name,
                        (from item in firstCollectionItem
                            from filterData in getMetadataMembers([item])
                            select filterData))
                    : new FilterCollectionData(name,
                        from item in collectionRootMetadataItem
                        from filterData in getMetadataMembers([item])
                        select filterData),
            ObjectMetadataItem objectMetadataItem => new FilterObjectData(name,
                getMetadataMembers(objectMetadataItem)),
            SingleMetadataItem singleMetadataItem => new FilterPrimitive<string>(name, singleMetadataItem.Value ?? string.Empty),
            _ => throw new ArgumentOutOfRangeException(nameof(metadataItem))
        };
    }

    /// <summary>
    /// Items are grouped by Id. Two items both with Id "tag" give one collection "tag" holding each
    /// item's conversion in turn, while a unique Id is converted by its type below. An item of a
    /// type the switch does not match produces no member.
    /// </summary>
    private static IEnumerable<IFilterData> getMetadataMembers(IEnumerable<IMetaDataItem> metadata)
    {
        foreach (var group in metadata.GroupBy(item => item.Id))
        {
            if (group.Any())
            {
                if (group.Count() > 1)
                {
                    yield return new FilterCollectionData(group.Key,
                        from item in @group
                        from filterData in getMetadataMembers([item])
                        select filterData);
                }
                else
                {
                    var item = group.FirstOrDefault();
                    switch (item)
                    {
                        case SingleMetadataItem singleMetadataItem:
                            // Attributes become a dictionary keyed by attribute key, and a null
                            // attribute collection stays null.
                            var attributes = SafeConvertAttributesToDictionary(singleMetadataItem.Attributes);

                            yield return new FilterPrimitive<string>(
                                singleMetadataItem.Id, 
                                singleMetadataItem.Value ?? string.Empty,
                                singleMetadataItem.Name,
                                attributes);
                            break;
                        case CollectionMetadataItem collectionMetadataItem:
                            // The group holds only this item, so realRoot is the same collection,
                            // and each of its children is converted through getMetadataMembers.
                            var realRoot = group.Any()
                                ? group.First() as CollectionMetadataItem
                                : null;

                            if (realRoot is not null)
                            {
                                yield return  new FilterCollectionData(
                                    collectionMetadataItem.Id, 
                                    from it in realRoot
                                    from filterData in getMetadataMembers([it])
                                    select filterData,
                                    collectionMetadataItem.Name);

                                continue;
                            }
                            
                            yield return new FilterCollectionData(
                                collectionMetadataItem.Id, 
                                from it in @group
                                from filterData in getMetadataMembers([it])
                                select filterData,
                                collectionMetadataItem.Name);
                            break;
                        case ObjectMetadataItem objectMetadataItem:
                            yield return new FilterObjectData(
                                objectMetadataItem.Id,
                                getMetadataMembers(objectMetadataItem),
                                objectMetadataItem.Name);
                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// When two attributes share a key, the later value overwrites the earlier one. Null input
    /// returns null rather than an empty dictionary.
    /// </summary>
    private static Dictionary<string, string>? SafeConvertAttributesToDictionary(ICollection<IMetaDataItemAttribute>? attributes)
    {
        if (attributes is null)
        {
            return null;
        }
        
        var dictionary = new Dictionary<string, string>();
        foreach (var attribute in attributes)
        {
            dictionary[attribute.Key] = attribute.Value;
        }

        return dictionary;
    }
}
