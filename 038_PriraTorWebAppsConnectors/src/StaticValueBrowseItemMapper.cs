/*
 * Copies an SDK static value browse item into the Integrations.Abstractions domain item, carrying
 * over its properties, selectable flag and value field by field.
 */
using PriraTor.WebApps.Connectors.Sdk.Actions.StaticValueBrowse;
using DomainModels = PriraTor.WebApps.Integrations.Abstractions;

namespace PriraTor.WebApps.Connectors
{
    internal static class StaticValueBrowseItemMapper
    {
        public static DomainModels.StaticValueBrowseItem Map(StaticValueBrowseItem item)
        {
            return new DomainModels.StaticValueBrowseItem
            {
                Properties = item.Properties,
                Selectable = item.Selectable,
                Value = item.Value
            };
        }
    }
}
