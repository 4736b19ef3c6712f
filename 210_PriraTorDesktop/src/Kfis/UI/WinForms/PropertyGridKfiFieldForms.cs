using PriraTor.Desktop.UI.WinForms.Controls;
using PropertyGrid = PriraTor.Desktop.UI.WinForms.Controls.PropertyGrid;

namespace PriraTor.Desktop.Kfis.UI.WinForms;

/// <summary>
/// The named forms the KFI field form adds its connector browse rows in; each hands on to the grid's own Add*Property.
/// </summary>
internal static class PropertyGridKfiFieldForms
{
    /// <summary>readOnly locks the row; trueValue/falseValue are the checked and unchecked values.</summary>
    public static int AddCheckBoxProperty(this PropertyGrid grid, string propertyId, string categoryId, string description, bool value, bool readOnly,
        string trueValue, string falseValue, string displayName)
    {
        var index = grid.AddCheckBoxProperty(propertyId, categoryId, description, value, false, trueValue, falseValue, displayName);
        if (index > -1)
        {
            grid[propertyId].Locked = readOnly;
        }
        return index;
    }

    /// <summary>
    /// lookup_strings keeps the value to the list's values (a locked list); enabled and visible set the row's state.
    /// </summary>
    public static int AddLookupProperty(this PropertyGridPropertyCollection properties, string property_id, string parent_id, string property_description,
        object data_source, string display_member, string value_member, string property_value, string default_value, bool? lookup_strings,
        string display_name, bool enabled, bool visible)
        => properties.AddLookupProperty(property_id, parent_id, property_description, data_source, display_member, value_member, property_value, default_value,
            lookup_strings == true, display_name, visible, enabled);
}
