/*
 * Converts integration settings into the API Setting model and copies values from API settings
 * back onto internal ones. Editor and validation kinds are translated by explicit switches with
 * fallbacks. Settings are matched by Id ignoring case under the current culture.
 * ApplyDefaultValues resets values in place so reported settings show their defaults.
 */
using PriraTor.Core.Common;
using PriraTor.Core.Integrations;
using PriraTor.IntegrationServices.Contracts.V1.Models;
using PriraTor.IntegrationServices.Contracts.V1.Models.Types;
using Setting = PriraTor.IntegrationServices.Contracts.V1.Models.Setting;
using TextBoxValidations = PriraTor.IntegrationServices.Contracts.V1.Models.Types.TextBoxValidations;

namespace PriraTor.Core.IntegrationServices.Mapping;

internal class SettingMapper
{
    /// <summary>
    /// Any editor kind not listed here is mapped to a plain text box.
    /// </summary>
    private static SettingEditors ToSettingEditor(PropertyEditors property_editor)
    {
        return property_editor switch
               {
                       PropertyEditors.TextBoxPropertyEditor => SettingEditors.TextBox,
                       PropertyEditors.PasswordPropertyEditor => SettingEditors.Password,
                       PropertyEditors.ComboBoxPropertyEditor => SettingEditors.ComboBox,
                       PropertyEditors.CheckBoxPropertyEditor => SettingEditors.CheckBox,
                       _ => SettingEditors.TextBox
               };
    }

    /// <summary>
    /// Validation kinds not listed here map to None.
    /// </summary>
    private static TextBoxValidations ToTextBoxValidation(Common.TextBoxValidations textbox_validation)
    {
        return textbox_validation switch
               {
                       Common.TextBoxValidations.IntegerValidation => TextBoxValidations.IntegerValidation,
                       Common.TextBoxValidations.DecimalValidation => TextBoxValidations.DecimalValidation,
                       Common.TextBoxValidations.PositiveDecimalValidation => TextBoxValidations.PositiveDecimalValidation,
                       Common.TextBoxValidations.PositiveIntegerValidation => TextBoxValidations.PositiveIntegerValidation,
                       _ => TextBoxValidations.None
               };
    }

    internal static Setting ToSettingModel(IIntegrationSetting source_setting)
    {
        // Copies the setting property by property. LookupValues is passed through as the same
        // reference. Value carries whatever the setting holds at call time, which is the default
        // when ApplyDefaultValues ran first.
        return new Setting
               {
                       Id = source_setting.Id,
                       DisplayName = source_setting.DisplayName,
                       Tooltip = source_setting.Tooltip,
                       SettingEditor = ToSettingEditor(source_setting.SettingEditor),
                       TextBoxValidation = ToTextBoxValidation(source_setting.TextBoxValidation),
                       LookupValues = source_setting.LookupValues,
                       CheckedValue = source_setting.CheckedValue,
                       UncheckedValue = source_setting.UncheckedValue,
                       DefaultValue = source_setting.DefaultValue,
                       Value = source_setting.Value
               };
    }

    /// <summary>
    /// A null input yields an empty sequence, and the Select is lazy.
    /// </summary>
    internal static IEnumerable<Setting> ToSettingModels(IEnumerable<IIntegrationSetting> source_settings) => source_settings?.Select(ToSettingModel) ?? Enumerable.Empty<Setting>();

    /// <summary>
    /// Does nothing if either list is null. For each incoming value, the first setting whose Id
    /// matches ignoring case gets that value. Unknown Ids are skipped, and settings with no
    /// incoming value keep theirs.
    /// </summary>
    internal static void CopyValuesTo(IEnumerable<SettingValue>? source_settings, IEnumerable<IIntegrationSetting>? target_settings)
    {
        if (source_settings != null && target_settings != null)
        {
            foreach (SettingValue source_setting in source_settings)
            {
                var target_setting = target_settings.FirstOrDefault(setting => string.Equals(setting.Id, source_setting.Id, StringComparison.CurrentCultureIgnoreCase));

                if (target_setting != null)
                {
                    target_setting.Value = source_setting.Value;
                }
            }
        }
    }

    /// <summary>
    /// Uses the same matching as the SettingValue overload but reads from full Setting models. Only
    /// Value is copied, never display or editor data.
    /// </summary>
    internal static void CopyValuesTo(IEnumerable<Setting>? source_settings, IEnumerable<IIntegrationSetting>? target_settings)
    {
        if (source_settings != null && target_settings != null)
        {
            foreach (Setting source_setting in source_settings)
            {
                var target_setting = target_settings.FirstOrDefault(setting => string.Equals(setting.Id, source_setting.Id, StringComparison.CurrentCultureIgnoreCase));

                if (target_setting != null)
                {
                    target_setting.Value = source_setting.Value;
                }
            }
        }
    }

    /// <summary>
    /// Replaces every setting's Value with its DefaultValue, discarding the current value. A null
    /// list is ignored.
    /// </summary>
    internal static void ApplyDefaultValues(IEnumerable<IIntegrationSetting>? source_settings)
    {
        if (source_settings != null)
        {
            foreach (var setting in source_settings)
            {
                setting.Value = setting.DefaultValue;
            }
        }
    }
}
