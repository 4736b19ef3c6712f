/*
 * Holds a custom attribute number and the name of its parent custom attribute as init-only
 * settings, which with-expressions copy through the explicit copy constructor.
 */
using PriraTor.WebApps.Connectors.Models.Metadata;
using PriraTor.WebApps.Connectors.Services.Context.Metadata;

namespace PriraTor.Connectors.iManageWork.Actions;

/// <summary>
/// Wrapper for user input values during custom attribute search
/// </summary>
internal record CustomAttributesSearchSettings
{
    /// <summary>
    /// With-expressions clone the record through this constructor, so any property added later must
    /// also be copied here or clones will lose its value.
    /// </summary>
    protected CustomAttributesSearchSettings(CustomAttributesSearchSettings original)
    {
        CustomAttributeNumber = original.CustomAttributeNumber;
        ParentCustomAttributeName = original.ParentCustomAttributeName;
    }
    public CustomAttributesSearchSettings() {}
    public int CustomAttributeNumber { get;  init; }
    public string ParentCustomAttributeName { get; init; }
}
