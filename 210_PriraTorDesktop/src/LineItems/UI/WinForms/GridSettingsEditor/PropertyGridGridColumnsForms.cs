using PriraTor.Desktop.Common;
using PriraTor.Desktop.UI.WinForms.Controls;

namespace PriraTor.Desktop.LineItems.UI.WinForms.GridSettingsEditor;

/// <summary>
/// The named form the grid columns editor adds its browse action row in: readonly_ keeps the value to the list,
/// transient_name is the name the row is shown under, and with_none_item puts a blank "(none)" choice first in a list
/// of named values that lacks one.
/// </summary>
internal static class PropertyGridGridColumnsForms
{
    public static int AddLookupProperty(this PropertyGridPropertyCollection properties, string property_id, string parent_id, string property_description,
        object data_source, string display_member, string value_member, string property_value, string default_value,
        bool readonly_, string transient_name, bool with_none_item)
    {
        if (with_none_item && data_source is List<ValueBackedComboBoxItem<string>> items && !items.Any(item => string.IsNullOrEmpty(item.Value)))
        {
            items.Insert(0, new ValueBackedComboBoxItem<string>("(none)", string.Empty));
        }
        return properties.AddLookupProperty(property_id, parent_id, property_description, data_source, display_member, value_member, property_value, default_value,
            readonly_, transient_name);
    }
}
