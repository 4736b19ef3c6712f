/*
 * Defines a multi-value metadata item with an id, a name, attributes and a list of text values,
 * each value carrying attributes of its own. The id is fixed at construction, while Value and
 * Attributes can be set only from inside the assembly.
 */
using System;
using System.Collections.Generic;

namespace PriraTor.WebApps.Metadata.Values
{
    /// <summary>
    ///     Metadata type returning multiple values as an array
    ///     e.g. Site
    /// </summary>
    [Obsolete ("Deprecated in favor of CollectionMetadataItem with SingleMetadataItem values")]
    public class MultipleMetadataItem : IMetaDataItem
    {
        public ICollection<MultipleMetadataItemValue> Values { get; set; } =
            new List<MultipleMetadataItemValue>();

        public ICollection<IMetaDataItemAttribute> Attributes { get; internal set; } =
            new List<IMetaDataItemAttribute>();
        private MultipleMetadataItem() { }

        public MultipleMetadataItem (string id) => Id = id;
        public string Id { get; }
        public string Name { get; set; }
    }

    public class MultipleMetadataItemValue
    {
        public ICollection<IMetaDataItemAttribute> Attributes { get; internal set; } =
            new List<IMetaDataItemAttribute>();

        public MultipleMetadataItemValue (string value) => Value = value;

        public string Value { get; internal set; }
    }
}
