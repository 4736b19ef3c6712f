/*
 * Holds a metadata item with one string value, an optional display value and a list of attributes.
 */
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.WebApps.Metadata.Values
{
    /// <summary>
    ///     Metadata type representing a single value
    ///     e.g. Matter Number
    /// </summary>
    public class SingleMetadataItem : IMetaDataItem
    {
        public ICollection<IMetaDataItemAttribute> Attributes { get; set; } = new List<IMetaDataItemAttribute>();

        public SingleMetadataItem (string id, string value = null, string displayValue = null)
        {
            Id = id;
            // Name starts equal to the id, so the XML writer emits a name attribute unless Name is
            // later set to null.
            Name = id;
            Value = value;
            DisplayValue = displayValue;
        }

        public string DisplayValue { get; set; }

        public string Value { get; set; }

        public string Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Replaces the first attribute with the same key and returns this item, so calls can be
        /// chained.
        /// </summary>
        public SingleMetadataItem AddAttribute (string key, string value)
        {
            var att = Attributes.FirstOrDefault (y => y.Key == key);

            if (att != null) Attributes.Remove (att);

            Attributes.Add (new MetaDataItemAttribute (key, value));

            return this;
        }
    }
}
