/*
 * Turns setting values into the client's SettingValue and Setting objects, passing each value
 * through one pipeline: an override for its setting id replaces the value, filters from an
 * optional filter context then transform it, and password-type settings are Base64 encoded instead
 * of filtered. The dictionary overload has no setting definitions, so its values are filtered but
 * not encoded. Each mapping method is a lazy iterator, so the pipeline runs only when the result
 * is enumerated, and again on each enumeration.
 */
using IntegrationClient = PriraTor.IntegrationServices.Client;
using PriraTor.WebApps.Integrations.Abstractions;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Runtime;
using System.Text;

namespace PriraTor.WebApps.Integrations.BRILELIN;

internal class SettingValueMapper
{
    private readonly FilterHelper _filterHelper;
    private readonly IDictionary<string, string> _overrides;

    /// <summary>
    /// Both arguments are optional: without a filter context no FilterHelper exists and values pass
    /// unfiltered; without overrides no value is replaced.
    /// </summary>
    public SettingValueMapper(IFilterContext filterContext = null, IDictionary<string, string> overrides = null)
    {
        _filterHelper = filterContext == null ? null : new FilterHelper(filterContext);
        _overrides = overrides;
    }

    public static SettingValueMapper FromOptions(IntegrationOptions options)
    {
        return new SettingValueMapper(options?.Filter, options?.InstanceOverrides);
    }

    public IEnumerable<IntegrationClient.SettingValue> Map(IReadOnlyList<InstanceSetting> settings)
    {
        foreach (var setting in settings)
            yield return new IntegrationClient.SettingValue
            {
                Id = setting.Id,
                Value = GetSettingValue(setting.Id, setting.Value, setting.Template)
            };
    }
    /// <summary>
    /// Like Map but also copies the template's display fields, with LookupValues copied to a new
    /// array when present; setting.Template must not be null because its members are read directly.
    /// </summary>
    public IEnumerable<IntegrationClient.Setting> MapAsSettings(IReadOnlyList<InstanceSetting> settings)
    {
        foreach (var setting in settings)
            yield return new IntegrationClient.Setting
            {
                Id = setting.Id,
                DisplayName = setting.Template.DisplayName,
                Tooltip = setting.Template.Tooltip,
                CheckedValue = setting.Template.CheckedValue,
                DefaultValue = setting.Template.DefaultValue,
                LookupValues = setting.Template.LookupValues?.ToArray(),
                SettingEditor = setting.Template.SettingEditor,
                TextBoxValidation = setting.Template.TextBoxValidation,
                UncheckedValue = setting.Template.UncheckedValue,
                Value = GetSettingValue(setting.Id, setting.Value, setting.Template)
            };
    }

    /// <summary>
    /// A null dictionary yields an empty sequence instead of throwing.
    /// </summary>
    public IEnumerable<IntegrationClient.SettingValue> Map(IDictionary<string, string> settingValues)
    {
        if (settingValues != null)
            foreach (var id in settingValues.Keys)
            {
                var value = settingValues[id];
                yield return new IntegrationClient.SettingValue
                {
                    Id = id,
                    Value = GetSettingValue(id, value, null)
                };
            }
    }

    /// <summary>
    /// The order matters: an override is filtered or encoded like any other value. Example:
    /// overrides {"key": "abc"} on a password setting turn any input for "key" into "YWJj".
    /// </summary>
    private string GetSettingValue(string settingId, string settingValue, IntegrationClient.Setting settingDefinition)
    {
        // by defaults this doesn't do anything.
        settingValue = applyOverrideValue(settingId, settingValue);

        settingValue = applyFilters(settingValue, settingDefinition);

        return encodePassword(settingValue, settingDefinition);
    }

    private string applyOverrideValue(string settingId, string settingValue)
    {
        if (_overrides != null && _overrides.TryGetValue(settingId, out var overrideValue))
        {
            // Apply override value
            return overrideValue;
        }
        return settingValue;
    }

    private string applyFilters(string settingValue, IntegrationClient.Setting settingDefinition)
    {
        if (_filterHelper != null)
        {
            // if password type - don't filter. encode later
            var isPassword = settingDefinition?.SettingEditor == IntegrationClient.SettingEditors.Password;
            // Password values skip filtering so the raw text reaches encodePassword; Process is
            // waited on synchronously, blocking until the filter completes, and its result is cast
            // to string.
            if (!isPassword)
            {
                // Process filters
                return (string)_filterHelper.Process(settingValue).GetAwaiter().GetResult();
            }
        }
        // encode later
        return settingValue;
    }

    private static string encodePassword(string settingValue, IntegrationClient.Setting settingDefinition)
    {
        // A null password becomes an empty string before encoding, so the result is "" rather than
        // null.
        if (settingDefinition?.SettingEditor == IntegrationClient.SettingEditors.Password)
        {
            // Encode password settings
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(settingValue ?? string.Empty));
        }
        return settingValue;
    }
}
