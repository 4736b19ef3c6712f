using System;
using System.Collections.Generic;
using System.Linq;

using PriraTor.Connectors.Sdk.Client;

using Microsoft.Extensions.Logging;

namespace PriraTor.ConnectorHost.Client;

/// <summary>
/// The <see cref="ConnectorSettings"/> class is a concrete implementation of <see cref="ISettings"/>
/// </summary>
internal sealed class ConnectorSettings : ISettings
{
    /// <summary>
    /// Raised when the settings are initialised for edit
    /// </summary>
    public event EventHandler<SettingsInitialisedEventArgs>? InitialisedForEdit;

    /// <summary>
    /// Raises the initialised for edit event
    /// </summary>
    public void OnInitialisedForEdit(IContext context, ISettings connection_settings)
    {
        // The handler is copied to a local first, so an unsubscribe on another thread between the
        // null check and the call cannot cause a null reference.
        EventHandler<SettingsInitialisedEventArgs>? handler = InitialisedForEdit;

        var args = new SettingsInitialisedEventArgs(context, connection_settings, this);

        handler?.Invoke(this, args);
    }

    /// <summary>
    /// Raised when a setting value begins browsing
    /// </summary>
    public event EventHandler<SettingBrowsingEventArgs>? SettingBrowsing;

    /// <summary>
    /// Raised when a setting value begins browsing
    /// </summary>
    internal void OnSettingBrowsing(IContext context, ISettings connection_settings, ISetting current_setting, ref string new_value, ref bool cancel_change)
    {
        EventHandler<SettingBrowsingEventArgs>? handler = SettingBrowsing;

        // The ref values seed the event args, and handlers may change them.
        var args = new SettingBrowsingEventArgs(context, connection_settings, current_setting, this, new_value, cancel_change);

        handler?.Invoke(this, args);

        // Copies back whatever the handlers left, so the caller sees a replaced value or a cancel.
        new_value = args.NewValue;

        cancel_change = args.Cancel;
    }

    /// <summary>
    /// Raised when a setting value is changing
    /// </summary>
    public event EventHandler<SettingChangingEventArgs>? SettingChanging;

    /// <summary>
    /// Raised when a setting value is changing
    /// </summary>
    internal void OnSettingChanging(IContext context, ISettings connection_settings, ISetting current_setting, ref string new_value, string previous_value, ref bool cancel_change)
    {
        EventHandler<SettingChangingEventArgs>? handler = SettingChanging;

        // Previous value comes before the new value in these arguments, unlike the parameter order
        // of this method.
        var args = new SettingChangingEventArgs(context, connection_settings, current_setting, this, previous_value, new_value, cancel_change);

        handler?.Invoke(this, args);

        // Handlers can rewrite the new value or cancel the change; both results flow back to the
        // caller through ref.
        new_value = args.NewValue;

        cancel_change = args.Cancel;
    }

    public int Count => _connectorSettings.Count;

    public ISetting this[int index] => ItemByIndex(index) ?? throw new ArgumentOutOfRangeException(nameof(index));

    public ISetting this[string id] => ItemByName(id) ?? throw new KeyNotFoundException($"Could not find setting '{id}'");

    /// <summary>
    /// Gets a list of setting ids
    /// </summary>
    public List<string> Names => [.. _connectorSettings.Keys];
    private readonly ILogger _logger;
    /// <summary>
    /// Ids are unique ignoring case under the invariant culture; the setting order used by index
    /// lookups is the dictionary's enumeration order.
    /// </summary>
    private readonly Dictionary<string, ISetting> _connectorSettings = new(StringComparer.InvariantCultureIgnoreCase);

    /// <summary>
    /// Initialises a new, empty ConnectorSettings
    /// </summary>
    /// <param name="logger">The logging interface</param>
    public ConnectorSettings(ILogger logger)
    {
        _logger = logger;
    }

    /// <summary>
    /// Adds the range of providing existing settings
    /// </summary>
    /// <param name="settings">The settings to copy</param>
    public bool AddRange(IEnumerable<ISetting> settings)
    {
        // Settings added before a failing one stay in the collection; false does not mean nothing
        // was added.
        try
        {
            foreach (var setting in settings)
            {
                // Throws on a duplicate id, including one differing only in case, and on a null
                // id.
                _connectorSettings.Add(setting.Id, setting);
            }

            return true;
        }
        catch (Exception ex)
        {
            // Failures are logged and reported as false instead of propagating to the connector.
            _logger.LogError("{ex}", ex);
        }

        return false;
    }

    /// <summary>
    /// Adds a connector setting to the connector settings collection
    /// </summary>
    /// <param name="id">The id of the setting</param>
    /// <param name="display_name">The display name of the setting</param>
    /// <param name="parent_id">The id of the parent setting</param>
    /// <param name="category">The category of the setting</param>
    /// <param name="tooltip">The tooltip of the setting</param>
    /// <param name="editor">The editor of the setting</param>
    /// <param name="textbox_validation">The textbox validation of the setting</param>
    /// <param name="browse_button_type">The type of browse button the setting has</param>
    /// <param name="edit_mode">The edit mode of the setting</param>
    /// <param name="value">The value of the setting</param>
    /// <param name="default_value">The default value of the setting</param>
    /// <param name="lookup_values">List of lookup values for the setting</param>
    /// <param name="checked_value">The checked value of the setting</param>
    /// <param name="unchecked_value">The unchecked value of the setting</param>
    /// <param name="is_enabled">Is the editor enabled</param>
    /// <param name="is_visible">Is the editor is visible</param>
    /// <returns>True if the setting was added</returns>
    public bool Add(
        string id,
        string? display_name,
        string parent_id,
        string category,
        string tooltip,
        ConnectorSettingEditors editor,
        ConnectorTextBoxValidations textbox_validation,
        ConnectorBrowseButtons browse_button_type,
        ConnectorEditModes edit_mode,
        string value,
        string default_value,
        IEnumerable<string> lookup_values,
        string checked_value,
        string unchecked_value,
        bool is_enabled,
        bool is_visible)
    {
        try
        {
            // A null or empty display name falls back to the id, so the editor always has a label.
            display_name = string.IsNullOrEmpty(display_name) ? id : display_name;

            // A duplicate id throws here and is turned into a false return below.
            _connectorSettings.Add(id, new ConnectorSetting
            {
                Id = id,
                DisplayName = display_name,
                ParentId = parent_id,
                Category = category,
                Tooltip = tooltip,
                SettingEditor = editor,
                TextBoxValidation = textbox_validation,
                BrowseButtonType = browse_button_type,
                EditMode = edit_mode,
                Value = value,
                DefaultValue = default_value,
                LookupValues = lookup_values?.ToList() ?? [],
                CheckedValue = checked_value,
                UncheckedValue = unchecked_value,
                Enabled = is_enabled,
                Visible = is_visible
            });

            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }

        return false;
    }

    /// <summary>
    /// Adds a new browse button type setting to the settings collection
    /// </summary>
    /// <param name="id">The unique id of the setting</param>
    /// <param name="display_name">The setting display name</param>
    /// <param name="tooltip">The setting tooltip</param>
    /// <param name="browse_button_type">The type of browse button</param>
    /// <param name="edit_mode">The way the setting can be edited</param>
    /// <param name="default_value">The default value if required</param>
    /// <param name="parent_id">The id of the parent setting presentation</param>
    /// <param name="category">The category of the setting</param>
    /// <returns>True if the setting was added</returns>
    public bool AddBrowseSetting(
        string id,
        string display_name,
        string tooltip,
        ConnectorBrowseButtons browse_button_type,
        ConnectorEditModes edit_mode,
        string default_value,
        string? parent_id = null,
        string? category = null) =>

        Add(
            id,
            display_name,
            parent_id ?? string.Empty,
            category ?? string.Empty,
            tooltip,
            ConnectorSettingEditors.BrowseButtonEditor,
            ConnectorTextBoxValidations.None,
            browse_button_type,
            edit_mode,
            default_value,
            default_value,
            [],
            string.Empty,
            string.Empty,
            true,
            true);

    /// <summary>
    /// Adds a new checkbox setting to the settings collection
    /// </summary>
    /// <param name="id">The unique id of the setting</param>
    /// <param name="display_name">The setting display name</param>
    /// <param name="tooltip">The setting tooltip</param>
    /// <param name="checked_value">The value if the checkbox is checked</param>
    /// <param name="unchecked_value">The value if the checkbox is unchecked</param>
    /// <param name="checked_by_default">Should the setting be checked by default</param>
    /// <param name="parent_id">The id of the parent setting presentation</param>
    /// <param name="category">The category of the setting</param>
    /// <returns>True if the setting was added</returns>
    public bool AddCheckBoxSetting(
        string id,
        string display_name,
        string tooltip,
        string checked_value,
        string unchecked_value,
        bool checked_by_default,
        string? parent_id = null,
        string? category = null)
    {
        // The initial value and the default are both the chosen checkbox value, for example
        // checked_by_default true stores checked_value in both.
        var value = checked_by_default ? checked_value : unchecked_value;

        return Add(
            id,
            display_name,
            parent_id ?? string.Empty,
            category ?? string.Empty,
            tooltip,
            ConnectorSettingEditors.CheckboxEditor,
            ConnectorTextBoxValidations.None,
            ConnectorBrowseButtons.None,
            ConnectorEditModes.ReadWrite,
            value,
            value,
            [],
            checked_value,
            unchecked_value,
            true,
            true);
    }


    /// <summary>
    /// Adds a new list setting to the settings collection
    /// </summary>
    /// <param name="id">The unique id of the setting</param>
    /// <param name="display_name">The setting display name</param>
    /// <param name="tooltip">The setting tooltip</param>
    /// <param name="edit_mode">The way the setting can be edited</param>
    /// <param name="default_value">The default value if required</param>
    /// <param name="lookup_values">The list of values to appear in the list</param>
    /// <param name="parent_id">The id of the parent setting presentation</param>
    /// <param name="category">The category of the setting</param>
    /// <returns>True if the setting was added</returns>
    public bool AddListSetting(
        string id,
        string display_name,
        string tooltip,
        ConnectorEditModes edit_mode,
        string default_value,
        IEnumerable<string> lookup_values,
        string? parent_id = null,
        string? category = null) =>

        Add(
            id,
            display_name,
            parent_id ?? string.Empty,
            category ?? string.Empty,
            tooltip,
            ConnectorSettingEditors.ComboBoxEditor,
            ConnectorTextBoxValidations.None,
            ConnectorBrowseButtons.None,
            edit_mode,
            default_value,
            default_value,
            lookup_values,
            string.Empty,
            string.Empty,
            true,
            true);

    /// <summary>
    /// Adds a new password setting to the settings collection
    /// </summary>
    /// <param name="id">The unique id of the setting</param>
    /// <param name="display_name">The setting display name</param>
    /// <param name="tooltip">The setting tooltip</param>
    /// <param name="default_value">The default value if required</param>
    /// <param name="parent_id">The id of the parent setting presentation</param>
    /// <param name="category">The category of the setting</param>
    /// <returns>True if the setting was added</returns>
    public bool AddPasswordSetting(
        string id,
        string display_name,
        string tooltip,
        string default_value,
        string? parent_id = null,
        string? category = null) =>

        Add(
            id,
            display_name,
            parent_id ?? string.Empty,
            category ?? string.Empty,
            tooltip,
            ConnectorSettingEditors.PasswordEditor,
            ConnectorTextBoxValidations.None,
            ConnectorBrowseButtons.None,
            ConnectorEditModes.ReadWrite,
            default_value,
            default_value,
            [],
            string.Empty,
            string.Empty,
            true,
            true);

    /// <summary>
    /// Adds a new text setting to the settings collection
    /// </summary>
    /// <param name="id">The unique id of the setting</param>
    /// <param name="display_name">The setting display name</param>
    /// <param name="tooltip">The setting tooltip</param>
    /// <param name="textbox_validation">The way the text for the setting can be edit </param>
    /// <param name="default_value">The default value of the setting if required</param>
    /// <param name="parent_id">The id of the parent setting presentation</param>
    /// <param name="category">The category of the setting</param>
    /// <returns>True if the setting was added</returns>
    public bool AddTextSetting(
        string id,
        string display_name,
        string tooltip,
        ConnectorTextBoxValidations textbox_validation,
        string default_value,
        string? parent_id = null,
        string? category = null) =>

        Add(
            id,
            display_name,
            parent_id ?? string.Empty,
            category ?? string.Empty,
            tooltip,
            ConnectorSettingEditors.TextBoxEditor,
            textbox_validation,
            ConnectorBrowseButtons.None,
            ConnectorEditModes.ReadWrite,
            default_value,
            default_value,
            [],
            string.Empty,
            string.Empty,
            true,
            true);

    /// <summary>
    /// Determines whether the collection contains a setting with the specified name
    /// </summary>
    /// <param name="id">The id of the setting to find</param>
    /// <returns>True if the setting was found in the collection</returns>
    public bool Contains(string id) => _connectorSettings.ContainsKey(id);

    /// <summary>
    /// Finds the 0 based index of the setting with the specified name
    /// </summary>
    /// <param name="id">The id of the setting to index</param>
    /// <returns>The 0 based index if found else -1</returns>
    public int IndexOf(string id) => _connectorSettings.Keys.ToList().FindIndex(key => _connectorSettings.Comparer.Equals(key, id));

    /// <summary>
    /// Returns the setting based on the specified zero-based index
    /// </summary>
    /// <param name="index">The 0 based index to retrieve</param>
    /// <returns>The <see cref="ISetting"/> retrieved or null if the index is out of range</returns>
    public ISetting? ItemByIndex(int index) => index >= 0 && index < _connectorSettings.Count ? _connectorSettings.ElementAt(index).Value : null;

    /// <summary>
    /// Returns the setting based on the specified name
    /// </summary>
    /// <param name="id">The id of the setting to retrieve</param>
    /// <returns>The <see cref="ISetting"/> retrieved or null if not found</returns>
    public ISetting? ItemByName(string id) => _connectorSettings.ContainsKey(id) ? _connectorSettings[id] : null;

    /// <summary>
    /// Enumerates the values in the same order that IndexOf and ItemByIndex use.
    /// </summary>
    public IEnumerator<ISetting> GetEnumerator() => _connectorSettings.Values.GetEnumerator();
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => _connectorSettings.Values.GetEnumerator();
}
