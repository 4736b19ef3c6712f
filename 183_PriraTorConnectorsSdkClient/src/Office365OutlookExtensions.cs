/*
 * Extension methods on ISettings that take other parameter names and shapes and hand each call on
 * to an ISettings member, filling in fixed values where a parameter is left out. The compiler
 * picks an extension method only when no instance member of ISettings fits a call, so these serve
 * calls whose argument names or counts match only here. The second class sits in the Core
 * namespace so that code importing that namespace finds its forms.
 */
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Connectors.Sdk.Client
{
    /// <summary>
    /// The setting calls in the parameter names the Office 365 Outlook connector (107) gives them (tool_tip,
    /// validations, default_item/available_items, selected_index/items, default_is_checked, dependency_property_id
    /// for the setting it depends on); each hands on to the ISettings member.
    /// </summary>
    public static class Office365OutlookSettingsExtensions
    {
        /// <summary>
        /// Validation defaults to NoValidation and the default value to an empty string.
        /// </summary>
        public static bool AddTextSetting(this ISettings settings, string id, string display_name, string tool_tip,
                                          ConnectorTextBoxValidations validations = ConnectorTextBoxValidations.NoValidation, string default_value = "")
            => settings.AddTextSetting(id, display_name, tool_tip, validations, default_value);

        /// <summary>
        /// Validation is always NoValidation, and the dependency id is passed as the last argument.
        /// </summary>
        public static bool AddTextSetting(this ISettings settings, string id, string display_name, string tooltip,
                                          string default_value, string dependency_property_id)
            => settings.AddTextSetting(id, display_name, tooltip, ConnectorTextBoxValidations.NoValidation, default_value, dependency_property_id);

        /// <summary>
        /// The browse button is always CustomBrowseButton.
        /// </summary>
        public static bool AddBrowseSetting(this ISettings settings, string id, string display_name, string tool_tip)
            => settings.AddBrowseSetting(id, display_name, tool_tip, ConnectorBrowseButtons.CustomBrowseButton);

        public static bool AddListSetting(this ISettings settings, string id, string display_name, string tooltip, ConnectorEditModes edit_mode,
                                          string default_item, IEnumerable<string> available_items)
            => settings.AddListSetting(id, display_name, tooltip, edit_mode, default_item, available_items);

        /// <summary>selected_index is the item selected at first (by its text).</summary>
        public static bool AddListSetting(this ISettings settings, string id, string display_name, string tooltip, ConnectorEditModes edit_mode,
                                          string selected_index, IEnumerable<string> items, string? dependency_property_id = null)
            => settings.AddListSetting(id, display_name, tooltip, edit_mode, selected_index, items.ToList(), dependency_property_id);

        /// <summary>
        /// The stored checked and unchecked values are the strings "true" and "false", and no
        /// dependency is passed.
        /// </summary>
        public static bool AddCheckBoxSetting(this ISettings settings, string id, string display_name, string tooltip, bool default_is_checked)
            => settings.AddCheckBoxSetting(id, display_name, tooltip, "true", "false", default_is_checked);

        /// <summary>
        /// Same arguments in the same order, with the dependency id last.
        /// </summary>
        public static bool AddCheckBoxSetting(this ISettings settings, string id, string display_name, string tooltip, string checked_value,
                                              string unchecked_value, bool checked_by_default, string dependency_property_id)
            => settings.AddCheckBoxSetting(id, display_name, tooltip, checked_value, unchecked_value, checked_by_default, dependency_property_id);
    }
}

namespace PriraTor.Connectors.Sdk.Core
{
    /// <summary>
    /// The output action's setting calls (107's AppendEmailFileToMailboxOutput): setting_id, description,
    /// validation_type, browse_button and value. In the namespace that file imports (it names the client SDK by an
    /// alias only).
    /// </summary>
    public static class Office365OutlookOutputSettingsExtensions
    {
        /// <summary>
        /// validation_type and value go to the same positions as validations and default_value in
        /// the client-namespace form.
        /// </summary>
        public static bool AddTextSetting(this PriraTor.Connectors.Sdk.Client.ISettings settings, string setting_id, string display_name, string description,
                                          PriraTor.Connectors.Sdk.Client.ConnectorTextBoxValidations validation_type, string value = "")
            => settings.AddTextSetting(setting_id, display_name, description, validation_type, value);

        /// <summary>
        /// Unlike the client-namespace form, the caller chooses the browse button and also passes
        /// an edit mode and a value.
        /// </summary>
        public static bool AddBrowseSetting(this PriraTor.Connectors.Sdk.Client.ISettings settings, string setting_id, string display_name, string description,
                                            PriraTor.Connectors.Sdk.Client.ConnectorBrowseButtons browse_button, PriraTor.Connectors.Sdk.Client.ConnectorEditModes edit_mode, string value)
            => settings.AddBrowseSetting(setting_id, display_name, description, browse_button, edit_mode, value);
    }
}
