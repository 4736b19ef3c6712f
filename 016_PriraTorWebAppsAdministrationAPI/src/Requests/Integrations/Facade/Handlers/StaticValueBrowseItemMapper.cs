/*
 * Copies a browse item's properties, selectable flag and value into the API model field by field,
 * leaving each value unchanged.
 */
using PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;
using PriraTor.WebApps.Integrations.Abstractions;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.Facade.Handlers ;

internal static class StaticValueBrowseItemMapper
{
    public static StaticValueBrowseItemModel Map(StaticValueBrowseItem item)
    {
        return new StaticValueBrowseItemModel
        {
            Properties = item.Properties,
            Selectable = item.Selectable,
            Value = item.Value
        };
    }
}
