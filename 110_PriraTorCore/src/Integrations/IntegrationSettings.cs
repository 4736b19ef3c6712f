/*
 * Keeps a collection of integration settings keyed by id with case-insensitive matching, and
 * builds each setting from the arguments of typed helper methods. Each helper (browse, check box,
 * list, password, text) fixes the editor kind and fills the fields it does not use, then calls the
 * full Add overload. That overload uses the id when the display name is empty and turns a failed
 * insert into a logged false. Lookups go by id or by position, and position follows the
 * dictionary's enumeration order, which IndexOf, Names and the indexers share. Clear empties the
 * store so the same ids can be added again.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Extensions.Logging;

using PriraTor.Core.Common;

namespace PriraTor.Core.Integrations;

/// <summary>
/// Class to store lists of Settings.
/// </summary>
internal class IntegrationSettings : IIntegrationSettings
{
    /// <summary>
    /// Used only to report exceptions caught by the full Add overload.
    /// </summary>
    private readonly ILogger        _logger;
    /// <summary>
    /// Ids are compared ignoring case under the invariant culture, so "Host" and "HOST" name the
    /// same setting and adding the second one fails.
    /// </summary>
    private readonly Dictionary<string, IntegrationSetting> _properties = new (StringComparer.InvariantCultureIgnoreCase);

    public IntegrationSettings(ILogger logger)
    {
        _logger = logger;
    }

    /// <summary>
    /// Unlike the other Add overloads this one does not catch, so the dictionary's
    /// ArgumentException for a duplicate id or ArgumentNullException for a null id reaches the
    /// caller.
    /// </summary>
    public void Add(IntegrationSetting property)
    {
        _properties.Add(property.Id, property);
    }

    public bool Add(string id, string display_name, string parent_id, string category, string tooltip, PropertyEditors editor, TextBoxValidations textbox_validation, PropertyBrowseButtons browse_button_type, string value, string default_value, IEnumerable<string> lookup_values, string checked_value, string unchecked_value, bool is_enabled, bool is_visible, bool is_locked)
    {
        try
        {
            // A null or empty display name shows the id instead.
            if (string.IsNullOrEmpty(display_name))
                display_name = id;

            // A duplicate or null id throws here; the catch below logs it and the method returns
            // false, and any existing entry under that id stays as it was. Lookup values are
            // copied into a new list, and null becomes an empty list.
            _properties.Add(id, new IntegrationSetting()
            {
                Id                  = id,
                DisplayName         = display_name,
                ParentId            = parent_id,
                Category            = category,
                Tooltip             = tooltip,
                SettingEditor       = editor,
                TextBoxValidation   = textbox_validation,
                BrowseButtonType    = browse_button_type,
                Value               = value,
                DefaultValue        = default_value,
                LookupValues        = lookup_values?.ToList() ?? new List<string>(),
                CheckedValue        = checked_value,
                UncheckedValue      = unchecked_value,
                Enabled             = is_enabled,
                Visible             = is_visible,
                Locked              = is_locked
            });

            return true;

        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }

        return false;
    }

    public bool AddBrowseSetting(string id, string display_name, string tooltip, PropertyBrowseButtons browse_button_type, string value, string default_value, string parent_id = "", string category = "", bool is_enabled = true, bool is_visible = true, bool is_locked = false)
    {
        // Browse settings use the text-with-browse editor with no text validation, and carry no
        // lookup values or check strings.
        return Add(id, display_name, parent_id, category, tooltip, PropertyEditors.TextWithBrowseButtonPropertyEditor, TextBoxValidations.NoValidation, browse_button_type, value, default_value, Array.Empty<string>(), string.Empty, string.Empty, is_enabled, is_visible, is_locked);
    }

    /// <summary>
    /// The two bools pick which string is stored: with checked "Y", unchecked "N", value false and
    /// checked_by_default true, Value becomes "N" and DefaultValue becomes "Y".
    /// </summary>
    public bool AddCheckBoxSetting(string id, string display_name, string tooltip, string checked_value, string unchecked_value, bool value, bool checked_by_default, string parent_id = "", string category = "", bool is_enabled = true, bool is_visible = true, bool is_locked = false)
    {
        return Add(id, display_name, parent_id, category, tooltip, PropertyEditors.CheckBoxPropertyEditor, TextBoxValidations.NoValidation, PropertyBrowseButtons.CustomBrowseButton, value ? checked_value : unchecked_value, checked_by_default ? checked_value : unchecked_value, Array.Empty<string>(), checked_value, unchecked_value, is_enabled, is_visible, is_locked);
    }

    public bool AddListSetting(string id, string display_name, string tooltip, string value, string default_value, IEnumerable<string> lookup_values, string parent_id = "", string category = "", bool is_enabled = true, bool is_visible = true, bool is_locked = false)
    {
        // Only list settings pass lookup_values through; Add copies them and turns null into an
        // empty list.
        return Add(id, display_name, parent_id, category, tooltip, PropertyEditors.ComboBoxPropertyEditor, TextBoxValidations.NoValidation, PropertyBrowseButtons.CustomBrowseButton, value, default_value, lookup_values, string.Empty, string.Empty, is_enabled, is_visible, is_locked);
    }

    public bool AddPasswordSetting(string id, string display_name, string tooltip, string value, string default_value, string parent_id = "", string category = "", bool is_enabled = true, bool is_visible = true, bool is_locked = false)
    {
        return Add(id, display_name, parent_id, category, tooltip, PropertyEditors.PasswordPropertyEditor, TextBoxValidations.NoValidation, PropertyBrowseButtons.CustomBrowseButton, value, default_value, Array.Empty<string>(), string.Empty, string.Empty, is_enabled, is_visible, is_locked);
    }

    public bool AddTextSetting(string id, string display_name, string tooltip, TextBoxValidations textbox_validation, string value, string default_value, string parent_id = "", string category = "", bool is_enabled = true, bool is_visible = true, bool is_locked = false)
    {
        // Text settings are the only helper that lets the caller choose the text box validation.
        return Add(id, display_name, parent_id, category, tooltip, PropertyEditors.TextBoxPropertyEditor, textbox_validation, PropertyBrowseButtons.CustomBrowseButton, value, default_value, Array.Empty<string>(), string.Empty, string.Empty, is_enabled, is_visible, is_locked);
    }

    public bool Contains(string id)
    {
        return _properties.ContainsKey(id);
    }

    public int Count => _properties.Count;


    /// <summary>
    /// Position is the dictionary's enumeration order, and ElementAt walks from the start on every
    /// call. A negative index reaches ElementAt, which throws ArgumentOutOfRangeException, while an
    /// index at or past Count throws IndexOutOfRangeException.
    /// </summary>
    public IntegrationSetting ItemByIndex(int index)
    {
        if (index < _properties.Count)
            return _properties.ElementAt(index).Value;

        throw new IndexOutOfRangeException();
    }

    public IntegrationSetting ItemByName(string id)
    {
        // Matches case-insensitively like the store; a missing id throws KeyNotFoundException
        // naming the id rather than returning null.
        if (_properties.ContainsKey(id))
            return _properties[id];

        throw new KeyNotFoundException($"Could not find setting with id '{id}'");
    }

    public int IndexOf(string id)
    {
        // Copies all keys per call and, like Contains, matches case-insensitively; returns -1
        // when absent.
        return _properties.Keys.ToList().FindIndex(key => _properties.Comparer.Equals(key, id));
    }

    /// <summary>
    /// A live view over the stored settings, not a copy.
    /// </summary>
    public IEnumerable<IntegrationSetting> Items => _properties.Values;

    /// <summary>
    /// Builds a fresh list of ids on each call, so changing that list does not affect the store.
    /// </summary>
    public List<string> Names => _properties.Keys.ToList();

    #region IIntegrationSettings

    /// <summary>
    /// Both indexers throw as ItemByIndex and ItemByName do instead of returning null.
    /// </summary>
    public IIntegrationSetting this[int index] => ItemByIndex(index);

    public IIntegrationSetting this[string id] => ItemByName(id);

    #endregion

    public void Clear()
    {
        _properties.Clear();
    }

    #region IEnumerable

    public IEnumerator<IIntegrationSetting> GetEnumerator()
    {
        // The value enumerator is boxed and cast to the interface type, relying on IEnumerator<T>
        // covariance from IntegrationSetting to IIntegrationSetting.
        return (IEnumerator<IIntegrationSetting>)_properties.Values.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return _properties.Values.GetEnumerator();
    }

    #endregion
}
