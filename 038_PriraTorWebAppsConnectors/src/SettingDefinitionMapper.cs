/*
 * Converts SDK setting definitions into IntegrationServices client Setting objects, copying the
 * plain fields across and translating the two enums through private Map overloads chosen by
 * parameter type. Enum members without a case raise NotSupportedException, so a new SDK member
 * needs a case here before any setting that uses it can be mapped.
 */
using System;
using PriraTor.WebApps.Connectors.Sdk;

namespace PriraTor.WebApps.Connectors
{
    internal static class SettingDefinitionMapper
    {
        /// <summary>
        /// Id, display text, tooltip, default, checked and unchecked values, lookup values and the
        /// current value are copied as is; only validation and editor go through translation.
        /// </summary>
        public static IntegrationServices.Client.Setting Map(ISetting settingDefinition)
        {
            return new IntegrationServices.Client.Setting
            {
                Id = settingDefinition.Id,
                TextBoxValidation = Map(settingDefinition.TextBoxValidation),
                CheckedValue = settingDefinition.CheckedValue,
                DefaultValue = settingDefinition.DefaultValue,
                DisplayName = settingDefinition.DisplayName,
                LookupValues = settingDefinition.LookupValues,
                SettingEditor = Map(settingDefinition.SettingEditor),
                Tooltip = settingDefinition.Tooltip,
                UncheckedValue = settingDefinition.UncheckedValue,
                Value = settingDefinition.Value
            };
        }

        private static IntegrationServices.Client.TextBoxValidations Map(TextBoxValidations input)
        {
            // Integer and PositiveInteger both map to Numeric, so once mapped a PositiveInteger
            // setting cannot be told apart from a Numeric one.
            return input switch
            {
                TextBoxValidations.Numeric => IntegrationServices.Client.TextBoxValidations.Numeric,
                TextBoxValidations.Integer => IntegrationServices.Client.TextBoxValidations.Numeric,
                TextBoxValidations.PositiveInteger => IntegrationServices.Client.TextBoxValidations.Numeric,
                TextBoxValidations.None => IntegrationServices.Client.TextBoxValidations.None,
                TextBoxValidations.Text => IntegrationServices.Client.TextBoxValidations.Text,
                TextBoxValidations.UpperCase => IntegrationServices.Client.TextBoxValidations.UpperCase,
                TextBoxValidations.LowerCase => IntegrationServices.Client.TextBoxValidations.LowerCase,
                _ => throw new NotSupportedException()
            };
        }

        private static IntegrationServices.Client.SettingEditors Map(SettingEditors input)
        {
            // Only Boolean, Choice, Text and Password are handled; any other editor value throws.
            return input switch
            {
                SettingEditors.Boolean => IntegrationServices.Client.SettingEditors.Boolean,
                SettingEditors.Choice => IntegrationServices.Client.SettingEditors.Choice,
                SettingEditors.Text => IntegrationServices.Client.SettingEditors.Text,
                SettingEditors.Password => IntegrationServices.Client.SettingEditors.Password,
                _ => throw new NotSupportedException()
            };
        }
    }
}
