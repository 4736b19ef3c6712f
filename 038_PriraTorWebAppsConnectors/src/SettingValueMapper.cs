/*
 * Fills a connector's declared settings with values, taking each setting through a fixed pipeline.
 * The value starts as the stored value after password decryption, or as the setting's default. An
 * instance override from the options replaces it next, then a filter chosen by editor type runs,
 * and finally the value is written to Value and, for toggles, to Checked. FromOptions builds the
 * mapper from IntegrationOptions, and any missing part of the options turns its step off. Both
 * Apply overloads walk the connector's settings rather than the supplied values, so stored values
 * with no matching setting are ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Integrations.Abstractions;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Runtime;

namespace PriraTor.WebApps.Connectors
{
    internal class SettingValueMapper
    {
        private readonly FilterHelper _settingsFilterHelper;
        private readonly FilterHelper _passwordsFilterHelper;
        private readonly IDictionary<string, string> _overrides;
        private readonly ConnectorPasswordSettingDecryptor _passwordDecryptor;

        private SettingValueMapper(IFilterContext settingsFilterHelper, IFilterContext passwordsFilterHelper, IDictionary<string, string> overrides, ConnectorPasswordSettingDecryptor passwordDecryptor)
        {
            // A null filter context leaves the helper null, and ApplyFilters and
            // ApplyPasswordFilters then pass values through unchanged.
            _settingsFilterHelper = settingsFilterHelper == null ? null : new FilterHelper(settingsFilterHelper, null);
            _passwordsFilterHelper = passwordsFilterHelper == null ? null : new FilterHelper(passwordsFilterHelper, null);
            _overrides = overrides;
            _passwordDecryptor = passwordDecryptor;
        }

        public static SettingValueMapper FromOptions(IntegrationOptions options, ConnectorPasswordSettingDecryptor passwordDecryptor)
        {
            return new SettingValueMapper(options?.Filter, options?.PasswordFilter, options?.InstanceOverrides, passwordDecryptor);
        }

        public void Apply(ConnectorSettings connectorSettings, IDictionary<string, string> settingValues)
        {
            foreach (var setting in connectorSettings)
            {
                ApplySettingValueOrDefault(setting, settingValues);
            }
        }

        public void Apply(ConnectorSettings connectorSettings, IEnumerable<ConnectorInstanceSetting> instanceSettings)
        {
            // Null stored values become empty strings, so a setting that is stored but empty is
            // still found and does not fall back to its default. Duplicate Ids make ToDictionary
            // throw.
            var settingValues = instanceSettings?.ToDictionary(x => x.Id, x => x.Value ?? string.Empty);

            foreach (var setting in connectorSettings)
            {
                ApplySettingValueOrDefault(setting, settingValues);
            }
        }

        private void ApplySettingValueOrDefault(ISetting setting, IDictionary<string, string> settingsValues)
        {
            string settingValue = null;
            // When settingsValues is null, the nullable result has no value and the setting's
            // default is used.
            var settingValueFound = settingsValues?.TryGetValue(setting.Id, out settingValue);

            if (settingValueFound.HasValue && settingValueFound.Value)
            {
                settingValue = _passwordDecryptor.Transform(setting, settingValue);
            }
            else
            {
                settingValue = setting.DefaultValue;
            }

            // An override beats both stored and default values, but it still goes through the
            // filters below.
            settingValue = ApplyOverrideValue(setting.Id, settingValue);

            if (setting?.SettingEditor == SettingEditors.Password)
            {
                settingValue = ApplyPasswordFilters(setting, settingValue);
            }
            else
            {
                settingValue = ApplyFilters(setting, settingValue);
            }

            ApplySettingValue(setting, settingValue);
        }

        private string ApplyOverrideValue(string settingId, string settingValue)
        {
            if (_overrides != null && _overrides.TryGetValue(settingId, out var overrideValue))
            {
                return overrideValue;
            }

            return settingValue;
        }

        private string ApplyFilters(ISetting setting, string settingValue)
        {
            if (_settingsFilterHelper != null)
            {
                if (setting?.SettingEditor != SettingEditors.Toggle)
                {
                    // The filter runs synchronously by blocking on its task. Toggle settings skip
                    // this filter, so their raw value is what gets compared with CheckedValue.
                    return (string)_settingsFilterHelper.Process(settingValue).GetAwaiter().GetResult();
                }
            }

            return settingValue;
        }

        private string ApplyPasswordFilters(ISetting setting, string settingValue)
        {
            if (_passwordsFilterHelper != null)
            {
                if (setting?.SettingEditor == SettingEditors.Password)
                {
                    return (string)_passwordsFilterHelper.Process(settingValue).GetAwaiter().GetResult();
                }
            }

            return settingValue;
        }

        private static void ApplySettingValue(ISetting setting, string settingValue)
        {
            if (setting.SettingEditor == SettingEditors.Toggle)
            {
                setting.Value = settingValue ?? string.Empty;
                // Checked is true only when the value equals CheckedValue, ignoring case under the
                // current culture. For example, "TRUE" against "true" gives true, while a null
                // value gives false unless CheckedValue is also null.
                setting.Checked = string.Equals(settingValue, setting.CheckedValue, StringComparison.CurrentCultureIgnoreCase);
            }
            else
            {
                setting.Value = settingValue ?? string.Empty;
            }
        }
    }
}
