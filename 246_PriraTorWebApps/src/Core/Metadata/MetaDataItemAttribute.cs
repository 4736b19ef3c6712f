/*
 * Mutable key/value attribute whose constructor rejects a null key or a key containing a space.
 */
using System;
using System.Linq;

namespace PriraTor.WebApps.Metadata
{
    public class MetaDataItemAttribute : IMetaDataItemAttribute
    {
        public MetaDataItemAttribute(string key, string value)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }
            // Only the space character counts, so tabs and other whitespace pass.
            if (key.Contains(' '))
            {
                throw new ArgumentException($"Cannot contain spaces", nameof(key));
            }

            Value = value;
            Key = key;
        }

        /// <summary>
        /// The public setter does not repeat the constructor's checks.
        /// </summary>
        public string Key { get; set; }

        public string Value { get; set; }
    }
}
