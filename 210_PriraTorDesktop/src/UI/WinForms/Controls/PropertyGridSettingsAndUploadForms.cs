using System.Collections.Generic;
using PriraTor.Core.Common;

namespace PriraTor.Desktop.UI.WinForms.Controls
{
    /// <summary>
    /// The named-argument form the scan profile settings (TwainSettings) use to add rows:
    /// id / category_id / read_only. Each call hands on to the grid's own Add*Property.
    /// </summary>
    internal static class PropertyGridSettingsForm
    {
        public static int AddLookupProperty(this PropertyGrid grid, string id, string category_id, string description, string value, IList<string> allowed_values, string default_value, bool read_only, string display_name = "")
            => grid.AddLookupProperty(id, category_id, description, value, allowed_values, default_value, read_only, display_name);

        public static int AddTextProperty(this PropertyGrid grid, string id, string category_id, string description, string value, string default_value, TextBoxValidations type, string display_name)
            => grid.AddTextProperty(id, category_id, description, value, default_value, type, display_name);

        public static int AddCheckBoxProperty(this PropertyGrid grid, string id, string category_id, string description, bool value, bool read_only, string checked_value, string unchecked_value, string display_name = "")
        {
            var index = grid.AddCheckBoxProperty(id, category_id, description, value, false, checked_value, unchecked_value, display_name);
            if (index > -1)
                grid[id].Locked = read_only;
            return index;
        }
    }

    /// <summary>
    /// The short form the upload editor uses: the default value, validation, browse button and
    /// lock may be left out, and visibility is given as browsable.
    /// </summary>
    internal static class PropertyGridUploadForm
    {
        public static int AddLookupProperty(this PropertyGrid grid, string id, string subGroup, string description, string value, IList<string> lookupList, string defaultValue, string displayName = "")
            => grid.AddLookupProperty(id, subGroup, description, value, lookupList, defaultValue, true, displayName);

        public static int AddTextProperty(this PropertyGrid grid, string id, string subGroup, string description, string value, string defaultValue = "", TextBoxValidations textValidation = TextBoxValidations.None, string displayName = "")
            => grid.AddTextProperty(id, subGroup, description, value, defaultValue, textValidation, displayName);

        // browseOnly: the value is set through the browse button only (the grid's lock on a browsable row).
        public static int AddBrowsableProperty(this PropertyGrid grid, string id, string subGroup, string description, string value, string defaultValue = "", PropertyBrowseButtons browseButtons = PropertyBrowseButtons.CustomBrowseButton, bool browseOnly = false, string displayName = "")
            => grid.AddBrowsableProperty(id, subGroup, description, value, defaultValue, browseButtons, browseOnly, displayName);

        // required: every row added this way is one the upload always saves; the grid keeps no state for it.
        public static int AddLookupProperty(this PropertyGridPropertyCollection properties, string id, string subGroup, string description, object lookupList, string displayTextMemberName, string valueMemberName, string lookupValue, string currentValue, bool browsable, string displayName, bool required, bool withSubgroups)
            => properties.AddLookupProperty(id, subGroup, description, lookupList, displayTextMemberName, valueMemberName, lookupValue, currentValue, true, displayName, browsable, true);

        // The named form: parentId names the row the sub-group rows hang under (the row itself).
        public static int AddLookupProperty(this PropertyGridPropertyCollection properties, string id, string subGroup, string description, object lookupList, string displayTextMemberName, string valueMemberName, string lookupValue, string currentValue, bool browsable, bool required, bool withSubgroups, string parentId)
            => properties.AddLookupProperty(id, subGroup, description, lookupList, displayTextMemberName, valueMemberName, lookupValue, currentValue, true, string.Empty, browsable, true);

        public static int AddTextProperty(this PropertyGridPropertyCollection properties, string id, string subGroup, string description, string value, string defaultValue, TextBoxValidations textValidation, string displayName, bool browsable, bool required)
            => properties.AddTextProperty(id, subGroup, description, value, defaultValue, textValidation, displayName, browsable, true);

        public static int AddBrowsableProperty(this PropertyGridPropertyCollection properties, string id, string subGroup, string description, string value, string defaultValue, PropertyBrowseButtons browseButtons, bool browseOnly, string displayName, bool visible, bool required)
            => properties.AddBrowsableProperty(id, subGroup, description, value, defaultValue, browseButtons, browseOnly, displayName, visible, true);

        public static int AddButtonProperty(this PropertyGridPropertyCollection properties, string id, string subGroup, string description, string buttonText, string displayName, bool browsable, bool required)
            => properties.AddButtonProperty(id, subGroup, description, buttonText, displayName, browsable, true);
    }
}
