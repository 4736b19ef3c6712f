/*
 * Converts static value browse page descriptors in both directions between the SDK and
 * Integrations.Abstractions types, keeping page number and properties; the MapOrNull variants
 * return null for a null argument instead of calling Map.
 */
using System.Collections.Generic;
using PriraTor.WebApps.Connectors.Sdk.Actions.StaticValueBrowse;
using PriraTor.WebApps.Integrations.Abstractions;
using System.Diagnostics.CodeAnalysis;
using Items = PriraTor.WebApps.Connectors.Sdk.Actions.StaticValueBrowse;

namespace PriraTor.WebApps.Connectors
{
    internal static class StaticValueBrowsePageDescriptorMapper
    {
        public static StaticValueBrowsePageDescriptor Map(PageDescriptor item)
        {
            return new StaticValueBrowsePageDescriptor
            {
                Number = item.Number,
                Properties = item.Properties
            };
        }

        /// <summary>
        /// The attribute tells nullable analysis that a non-null argument yields a non-null result.
        /// </summary>
        [return: NotNullIfNotNull("item")]
        public static StaticValueBrowsePageDescriptor? MapOrNull(PageDescriptor? item)
        {
            return item == null ? null : Map(item);
        }

        public static Items.PageDescriptor Map(StaticValueBrowsePageDescriptor item)
        {
            var descriptor = new Items.PageDescriptor
            {
                Number = item.Number,
            };

            // A null Properties on the source is treated as empty, which leaves the new
            // descriptor's Properties untouched; otherwise each entry is written into it by key.
            foreach (var kvp in item.Properties ?? new Dictionary<string, string>())
            {
                descriptor.Properties[kvp.Key] = kvp.Value;
            }

            return descriptor;
        }

        [return: NotNullIfNotNull("item")]
        public static Items.PageDescriptor? MapOrNull(StaticValueBrowsePageDescriptor? item)
        {
            return item == null ? null : Map(item);
        }
    }
}
