/*
 * Converts static-value browse page descriptors between the integration type and the API model, in
 * both directions, copying only the number and properties. Each direction has a MapOrNull
 * companion that returns null for null input and otherwise calls Map.
 */
using System.Diagnostics.CodeAnalysis;
using PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;
using PriraTor.WebApps.Integrations.Abstractions;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.Facade.Handlers ;

internal static class StaticValueBrowsePageDescriptorMapper
{
    public static StaticValueBrowsePageDescriptorModel Map(StaticValueBrowsePageDescriptor item)
    {
        return new StaticValueBrowsePageDescriptorModel
        {
            Number = item.Number,
            Properties = item.Properties
        };
    }
    /// <summary>
    /// The attribute lets callers that pass a non-null descriptor treat the result as non-null.
    /// </summary>
    [return: NotNullIfNotNullAttribute("item")]
    public static StaticValueBrowsePageDescriptorModel? MapOrNull(StaticValueBrowsePageDescriptor? item)
    {
        if (item != null)
            return Map(item);
        return null;
    }
    
    /// <summary>
    /// Mirror of the first Map, turning the model back into the integration descriptor with the
    /// same two fields.
    /// </summary>
    public static StaticValueBrowsePageDescriptor Map(StaticValueBrowsePageDescriptorModel item)
    {
        return new StaticValueBrowsePageDescriptor
        {
            Number = item.Number,
            Properties = item.Properties
        };
    }
    [return: NotNullIfNotNull("item")]
    public static StaticValueBrowsePageDescriptor? MapOrNull(StaticValueBrowsePageDescriptorModel? item)
    {
        if (item != null)
            return Map(item);
        return null;
    }
}
