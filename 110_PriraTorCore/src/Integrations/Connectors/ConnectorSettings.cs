/*
 * Keeps a connector's settings in a case-insensitive dictionary keyed by setting id, and exposes
 * them by id, by index and by enumeration. The typed Add*Setting helpers fix the editor,
 * validation and flag arguments and forward to Add, which builds a ConnectorSetting and stores it.
 * The add methods report failure by logging and returning false rather than throwing. The edit,
 * browse and change events let subscribers see a setting, and for browse and change the handlers
 * can replace the proposed value or cancel it through the event args, which are copied back into
 * the caller's ref parameters.
 */
using PriraTor.Connectors.Sdk.Client;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Integrations.Connectors;

public class ConnectorSettings : ISettings
{
    private readonly ILogger _logger;
    /// <summary>
    /// Ids are compared ignoring case under the invariant culture, so "Path" and "path" name the
    /// same setting, and adding the second one fails as a duplicate.
    /// </summary>
    private readonly Dictionary<string, ISetting> _connectorSettings = new(StringComparer.InvariantCultureIgnoreCase);

    public ConnectorSettings(ILogger logger)
    {
        _logger = logger;
    }


    /// <summary>
    /// Settings are added one at a time. A duplicate or null id throws inside the loop, so the
    /// settings before it stay added, the rest are skipped, and false is returned.
    /// </summary>
    public bool AddRange(IEnumerable<ISetting> settings)
    {
        try
        {
            foreach (var setting in settings)
            {
                _connectorSettings.Add(setting.Id, setting);
            }

            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }

        return false;
    }

    public bool Add(string? id, string? display_name, string? parent_id, string category, string? tooltip,
        ConnectorSettingEditors editor, ConnectorTextBoxValidations textbox_validation,
        ConnectorBrowseButtons browse_button_type,
        ConnectorEditModes edit_mode, string? value, string? default_value,
        IEnumerable<string>? lookup_values, string? checked_value, string? unchecked_value, bool is_enabled, bool is_visible)
    {
        try
        {
            // A missing or empty display name falls back to the id.
            if (string.IsNullOrEmpty(display_name)) display_name = id;

            // A null id makes Dictionary.Add throw ArgumentNullException and a duplicate id throws
            // ArgumentException. Both are caught below and turned into a false result. Lookup
            // values are copied into a new list, and null becomes an empty list.
            _connectorSettings.Add(id!, new ConnectorSetting
            {
                Id = id!,
                DisplayName = display_name!,
                ParentId = parent_id ?? string.Empty,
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

    public bool AddBrowseSetting(string? id, string? display_name, string? tooltip,
        ConnectorBrowseButtons browse_button_type, ConnectorEditModes edit_mode, string? default_value,
        string? parent_id = null, string? category = null)
    {
        // The current value and the default value both start as default_value. Lookup, checked and
        // unchecked values are empty, and the setting is enabled and visible.
        return Add(id, display_name, parent_id ?? string.Empty, category ?? string.Empty, tooltip,
            ConnectorSettingEditors.Browse, ConnectorTextBoxValidations.AnyText, browse_button_type, edit_mode,
            default_value, default_value, Array.Empty<string>(), string.Empty, string.Empty, true, true);
    }

    public bool AddCheckBoxSetting(string? id, string? display_name, string? tooltip, string? checked_value, string? unchecked_value,
        bool checked_by_default, string? parent_id = null, string? category = null)
    {
        // For example, checked_by_default true with checked_value "1" and unchecked_value "0"
        // gives "1", which is used as both the current value and the default value.
        var value = checked_by_default ? checked_value : unchecked_value;

        return Add(id, display_name, parent_id ?? string.Empty, category ?? string.Empty, tooltip, ConnectorSettingEditors.CheckBox,
            ConnectorTextBoxValidations.AnyText, ConnectorBrowseButtons.None, ConnectorEditModes.None, value, value,
            Array.Empty<string>(), checked_value, unchecked_value, true, true);
    }

    public bool AddListSetting(string? id, string? display_name, string? tooltip, ConnectorEditModes edit_mode, string? default_value,
        IEnumerable<string>? lookup_values, string? parent_id = null, string? category = null)
    {
        // The dropdown starts on default_value, and lookup_values supplies its choices.
        return Add(id, display_name, parent_id ?? string.Empty, category ?? string.Empty, tooltip, ConnectorSettingEditors.DropdownList,
            ConnectorTextBoxValidations.AnyText, ConnectorBrowseButtons.None, edit_mode, default_value, default_value, lookup_values,
            string.Empty, string.Empty, true, true);
    }

    public bool AddPasswordSetting(string? id, string? display_name, string? tooltip, string? default_value,
        string? parent_id = null, string? category = null)
    {
        // The Password editor is what ConnectorSettingsUtil.IsEncrypted checks, so these values
        // are stored encrypted.
        return Add(id, display_name, parent_id ?? string.Empty, category ?? string.Empty, tooltip, ConnectorSettingEditors.Password,
            ConnectorTextBoxValidations.AnyText, ConnectorBrowseButtons.None, ConnectorEditModes.None, default_value, default_value,
            Array.Empty<string>(), string.Empty, string.Empty, true, true);
    }

    public bool AddTextSetting(string? id, string? display_name, string? tooltip, ConnectorTextBoxValidations textbox_validation,
        string? default_value, string? parent_id = null, string? category = null)
    {
        return Add(id, display_name, parent_id ?? string.Empty, category ?? string.Empty, tooltip, ConnectorSettingEditors.TextBox,
            textbox_validation, ConnectorBrowseButtons.None, ConnectorEditModes.None, default_value, default_value, Array.Empty<string>(),
            string.Empty, string.Empty, true, true);
    }


    public bool Contains(string id)
    {
        return _connectorSettings.ContainsKey(id);
    }

    public int IndexOf(string id)
    {
        // Returns the key's position in the dictionary's enumeration order, which is the same
        // order ItemByIndex walks, so the two agree while the collection is unchanged. Matching
        // uses the dictionary's case-insensitive comparer, and the result is -1 when the id is
        // absent. The keys are copied to a list on every call.
        return _connectorSettings.Keys.ToList().FindIndex(key => _connectorSettings.Comparer.Equals(key, id));
    }

    public int Count => _connectorSettings.Count;

    public ISetting? ItemByIndex(int index)
    {
        // An out-of-range index gives null. The int indexer turns that null into an exception.
        if(index >= 0 && index < _connectorSettings.Count)
            return _connectorSettings.ElementAt(index).Value;
        return null;
    }

    public ISetting? ItemByName(string id)
    {
        if (_connectorSettings.ContainsKey(id))
            return _connectorSettings[id];
        return null;
    }

    /// <summary>
    /// Each read returns a fresh copy of the ids, so changing the list does not change the
    /// collection.
    /// </summary>
    public List<string> Names => _connectorSettings.Keys.ToList();

    public event EventHandler<SettingsInitialisedEventArgs>? InitialisedForEdit;

    public void OnInitialisedForEdit(IContext context, ISettings connection_settings)
    {
        // The args carry the context, the connection's settings, and this collection.
        var args = new SettingsInitialisedEventArgs(context, connection_settings, this);
        InitialisedForEdit?.Invoke(this, args);
    }

    public event EventHandler<SettingBrowsingEventArgs>? SettingBrowsing;

    internal void OnSettingBrowsing(IContext context, ISettings connection_settings,
        ISetting current_setting, ref string new_value, ref bool cancel_change)
    {
        // The args start with the caller's proposed value and cancel flag. Handlers may change
        // either one, and both are copied back afterwards. With no subscriber, the ref values come
        // back unchanged.
        var args = new SettingBrowsingEventArgs(context, connection_settings, current_setting, this, new_value, cancel_change);
        SettingBrowsing?.Invoke(this, args);
        new_value = args.NewValue;
        cancel_change = args.Cancel;
    }

    public event EventHandler<SettingChangingEventArgs>? SettingChanging;

    internal void OnSettingChanging(IContext context, ISettings connection_settings, 
        ISetting current_setting,  // the current setting
        ref string new_value,  // the proposed setting value
        string previous_value, ref bool cancel_change)
    {
        // Works like OnSettingBrowsing, but also gives handlers the previous value so they can
        // compare it with the proposed one.
        var args = new SettingChangingEventArgs(context, connection_settings, current_setting, this, previous_value, new_value, cancel_change);
        SettingChanging?.Invoke(this, args);
        new_value = args.NewValue;
        cancel_change = args.Cancel;
    }

    /// <summary>
    /// Unlike ItemByIndex, a bad index throws instead of returning null.
    /// </summary>
    public ISetting this[int index] => ItemByIndex(index) ?? throw new ArgumentOutOfRangeException("index");

    /// <summary>
    /// A missing id throws KeyNotFoundException naming the id, instead of returning null.
    /// </summary>
    public ISetting this[string id] => ItemByName(id) ?? throw new KeyNotFoundException($"Could not find setting '{id}'");

    #region Enumerator
    public IEnumerator<ISetting> GetEnumerator() 
    {
        // Yields the settings in the same order used by Names, IndexOf and ItemByIndex.
        return _connectorSettings.Values.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() 
    {
        return _connectorSettings.Values.GetEnumerator();
    }
    #endregion
}
