/*
 * Holds the settings a connector declares for its connection. ConnectorSetting is one mutable
 * setting with a value, an editor kind and editor-specific rules, and it can validate its own
 * value. ConnectorSettings is a keyed collection that builds settings through Add and its typed
 * helpers and hands them out by id, by position or by enumeration. Its add methods log failures
 * and report them as false instead of throwing, and nothing here runs Validate automatically.
 */
using PriraTor.WebApps.Connectors.Sdk;
using Microsoft.Extensions.Logging;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.WebApps.Connectors
{
    internal class ConnectorSetting : ISetting
    {
        public string Id { get; set; }
        public string DisplayName { get; set; }
        public string Tooltip { get; set; }
        public IEnumerable<string> LookupValues { get; set; }
        public SettingEditors SettingEditor { get; set; }
        public TextBoxValidations TextBoxValidation { get; set; }
        public string CheckedValue { get; set; }
        public string UncheckedValue { get; set; }
        public string Value { get; set; }
        public string DefaultValue { get; set; }
        public SettingVisibilityRule VisibilityRule { get; set; }

        /// <summary>
        /// Checked is derived from Value: it reads true when Value equals CheckedValue ignoring
        /// case. Writing it replaces Value with CheckedValue or UncheckedValue, so any other text
        /// in Value is lost.
        /// </summary>
        public bool Checked
        {
            get => string.Equals(Value, CheckedValue, StringComparison.CurrentCultureIgnoreCase);
            set => Value = (value ? CheckedValue : UncheckedValue);
        }

        /// <summary>
        /// Only TextBox, ComboBox and CheckBox editors are validated; Password and any other editor
        /// accept every value. Failures surface as a plain Exception naming the setting id.
        /// </summary>
        public void Validate()
        {
            switch (SettingEditor)
            {
                case SettingEditors.TextBox:
                    ValidateTextBoxValue();
                    break;
                case SettingEditors.ComboBox:
                    ValidateComboBoxValue();
                    break;
                case SettingEditors.CheckBox:
                    ValidateCheckBoxValue();
                    break;
            }
        }

        private void ValidateCheckBoxValue()
        {
            // This match is exact and case-sensitive, so with CheckedValue 'Yes' a Value of 'yes'
            // reads as Checked but fails here. A null Value passes only if one allowed value is
            // also null.
            if(string.Equals(Value, CheckedValue) || string.Equals(Value, UncheckedValue))
            {
                return;
            }

            throw new Exception($"Setting '{Id}' value does not match the allowed checkbox values");
        }

        private void ValidateComboBoxValue()
        {
            if(LookupValues == null || LookupValues.Count() == 0)
            {
                // No values to validate against
                return;
            }

            // Matching ignores case under the current culture, so 'RED' is accepted when the list
            // holds 'Red'.
            if(LookupValues.Any(item => string.Equals(item, Value, StringComparison.CurrentCultureIgnoreCase)))
            {
                return;
            }

            throw new Exception($"Setting '{Id}' value does not match any of the available list values");
        }

        private void ValidateTextBoxValue()
        {
            // None and any other validation value skip checking. The numeric cases parse with long
            // or decimal under the current culture, and a null Value fails every numeric case.
            switch (TextBoxValidation)
            {
                case TextBoxValidations.Integer:
                    {
                        if (long.TryParse(Value, out _) == false)
                        {
                            throw new Exception($"Setting '{Id}' value is not formatted correctly. Expected integer.");
                        }

                        break;
                    }
                case TextBoxValidations.PositiveInteger:
                    {
                        // Zero passes, since only values below 0 are rejected; '-3' fails.
                        if (long.TryParse(Value, out var intValue) == false || intValue < 0)
                        {
                            throw new Exception($"Setting '{Id}' value is not formatted correctly. Expected positive integer.");
                        }

                        break;
                    }
                case TextBoxValidations.Decimal:
                    {
                        if (decimal.TryParse(Value, out _) == false)
                        {
                            throw new Exception($"Setting '{Id}' value is not formatted correctly. Expected decimal.");
                        }

                        break;
                    }
                case TextBoxValidations.PositiveDecimal:
                    {
                        if (decimal.TryParse(Value, out var decValue) == false || decValue < decimal.Zero)
                        {
                            throw new Exception($"Setting '{Id}' value is not formatted correctly. Expected positive decimal.");
                        }

                        break;
                    }
            }
        }
    }
    /// <summary>
    /// Ids are compared case-insensitively with the invariant culture, so 'Host' and 'host' count
    /// as the same setting and the second add fails.
    /// </summary>
    internal class ConnectorSettings : ISettings
    {
        private readonly ILogger _logger;
        private readonly Dictionary<string, ISetting> _settings;

        public ConnectorSettings(ILogger logger)
        {
            _logger = logger;
            _settings = new Dictionary<string, ISetting>(StringComparer.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Adds settings one at a time. A duplicate or null id stops the loop, logs the exception
        /// and returns false, but settings added before it stay in the collection.
        /// </summary>
        public bool AddRange(IEnumerable<ISetting> settings)
        {
            try
            {
                foreach (var setting in settings)
                {
                    _settings.Add(setting.Id, setting);
                }

                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }

            return false;
        }

        public bool Add(
            string id,
            string displayName,
            string tooltip,
            SettingEditors editor,
            TextBoxValidations textboxValidation,
            string value,
            string defaultValue,
            IEnumerable<string> lookupValues,
            string checkedValue,
            string uncheckedValue)
        {
            try
            {
                // An empty or null display name falls back to the id, so the setting still shows a
                // label.
                if(string.IsNullOrEmpty(displayName))
                {
                    displayName = id;
                }

                var setting = new ConnectorSetting()
                {
                    Id = id,
                    DisplayName = displayName,
                    Tooltip = tooltip,
                    SettingEditor = editor,
                    TextBoxValidation = textboxValidation,
                    Value = value,
                    DefaultValue = defaultValue,
                    LookupValues = lookupValues?.ToList(),
                    CheckedValue = checkedValue,
                    UncheckedValue = uncheckedValue
                };

                // Dictionary.Add throws on a duplicate or null id; the catch turns that into a
                // logged error and a false result, leaving any existing setting in place.
                _settings.Add(id, setting);

                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }

            return false;
        }

        public bool AddCheckBoxSetting(string id, string displayName, string tooltip, string checkedValue, string uncheckedValue, bool checkedByDefault)
        {
            // The typed helpers create settings with a null Value and fill only DefaultValue. Here
            // that is CheckedValue when checkedByDefault is true and UncheckedValue otherwise.
            var defaultValue = checkedByDefault ?  checkedValue : uncheckedValue;
            return Add(id, displayName, tooltip, SettingEditors.CheckBox, TextBoxValidations.None, null, defaultValue, null, checkedValue, uncheckedValue);
        }

        public bool AddListSetting(string id, string displayName, string tooltip, string defaultValue, IEnumerable<string> lookupValues)
        {
            // Non-checkbox helpers pass empty checked and unchecked values, so the Checked getter
            // on such a setting reads true only when Value is the empty string.
            return Add(id, displayName, tooltip, SettingEditors.ComboBox, TextBoxValidations.None, null, defaultValue, lookupValues, "", "");
        }

        public bool AddPasswordSetting(string id, string displayName, string tooltip, string defaultValue)
        {
            return Add(id, displayName, tooltip, SettingEditors.Password, TextBoxValidations.None, null, defaultValue, null, "", "");
        }

        public bool AddTextSetting(string id, string displayName, string tooltip, TextBoxValidations textboxValidation, string defaultValue)
        {
            return Add(id, displayName, tooltip, SettingEditors.TextBox, textboxValidation, null, defaultValue, null, "", "");
        }

        public bool Contains(string id)
        {
            return _settings.ContainsKey(id);
        }

        public int Count
        {
            get { return _settings.Count; }
        }

        public ISetting this[int index]
        {
            get
            {
                // An index at or past Count returns null instead of throwing. ElementAt walks the
                // dictionary from the start, so each lookup costs time in proportion to the index.
                return index < _settings.Count ? _settings.ElementAt(index).Value : null;
            }
        }

        public ISetting this[string id]
        {
            get
            {
                return _settings.ContainsKey(id) ? _settings[id] : null;
            }
        }

        IEnumerator<ISetting> IEnumerable<ISetting>.GetEnumerator()
        {
            return _settings.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _settings.Values.GetEnumerator();
        }
    }
}
