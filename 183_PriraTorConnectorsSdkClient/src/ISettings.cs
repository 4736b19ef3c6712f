/*
 * A collection of connector settings. Connectors fill it through Add or its typed shortcuts and
 * look entries up by name or index. Three events let code respond: InitialisedForEdit carries the
 * connection and action settings, SettingBrowsing fires for a browse, and SettingChanging carries
 * a setting's old and new values. Handlers of the last two can cancel or replace the new value
 * through their event data.
 */
using System;
using System.Collections.Generic;
using PriraTor.Connectors.Sdk.Core;

namespace PriraTor.Connectors.Sdk.Client
{
    /// <summary>
    /// Carries the context and both setting collections, connection and action, to
    /// InitialisedForEdit handlers; all three are fixed when the object is built.
    /// </summary>
    public class SettingsInitialisedEventArgs
    {
        public SettingsInitialisedEventArgs(IContext context, ISettings connection_settings, ISettings action_settings)
        {
            Context = context;
            ConnectionSettings = connection_settings;
            ActionSettings = action_settings;
        }

        public IContext Context { get; }
        public ISettings ConnectionSettings { get; }
        public ISettings ActionSettings { get; }
    }

    public interface ISettings : ISettingCollectionBase<ISetting>
    {
        /// <summary>
        /// The names of the settings in the collection.
        /// </summary>
        List<string> Names { get; }

        event EventHandler<SettingsInitialisedEventArgs> InitialisedForEdit;
        event EventHandler<SettingBrowsingEventArgs> SettingBrowsing;
        event EventHandler<SettingChangingEventArgs> SettingChanging;

        /// <summary>
        /// Both lookups may return null, so callers must check the result before using it.
        /// </summary>
        ISetting? ItemByName(string id);
        ISetting? ItemByIndex(int index);
        /// <summary>
        /// Takes every field of a setting explicitly; only enabled and visible have defaults, both
        /// true.
        /// </summary>
        bool Add(string id, string display_name, string parent_id, string category, string tooltip, ConnectorSettingEditors editor,
                 ConnectorTextBoxValidations textbox_validation, ConnectorBrowseButtons browse_button_type, ConnectorEditModes edit_mode,
                 string value, string default_value, IEnumerable<string> lookup_values, string checked_value, string unchecked_value,
                 bool is_enabled = true, bool is_visible = true);

        /// <summary>
        /// Defaults to no validation, an empty tooltip and default value, and no parent or
        /// category.
        /// </summary>
        bool AddTextSetting(string id, string display_name, string tooltip = "", ConnectorTextBoxValidations textbox_validation = ConnectorTextBoxValidations.NoValidation,
                            string default_value = "", string? parent_id = null, string? category = null);

        bool AddPasswordSetting(string id, string display_name, string tooltip, string default_value = "",
                                string? parent_id = null, string? category = null);

        /// <summary>
        /// The edit mode, default value and lookup values have no defaults here, so callers must
        /// always pass them.
        /// </summary>
        bool AddListSetting(string id, string display_name, string tooltip, ConnectorEditModes edit_mode, string default_value,
                            IEnumerable<string> lookup_values, string? parent_id = null, string? category = null);

        /// <summary>
        /// Defaults to the custom browse button with free-form entry and an empty default value.
        /// </summary>
        bool AddBrowseSetting(string id, string display_name, string tooltip, ConnectorBrowseButtons browse_button_type = ConnectorBrowseButtons.CustomBrowseButton,
                              ConnectorEditModes edit_mode = ConnectorEditModes.FreeFormEntry, string default_value = "", string? parent_id = null, string? category = null);


        /// <summary>
        /// The setting stores the checked or unchecked string, "true" or "false" by default, and
        /// starts cleared unless checked_by_default is true.
        /// </summary>
        bool AddCheckBoxSetting(string id, string display_name, string tooltip, string checked_value = "true", string unchecked_value = "false",
                                bool checked_by_default = false, string? parent_id = null, string? category = null);
    }
}
