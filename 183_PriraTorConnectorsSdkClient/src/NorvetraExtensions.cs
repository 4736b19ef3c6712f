using System.Collections.Generic;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;

namespace PriraTor.Connectors.Sdk.Client
{
    /// <summary>
    /// The setting calls in the parameter names the Norvetra connector (140) gives them (key, display_name,
    /// description, texttype, dependsOn = the parent setting); each hands on to the ISettings member. The tag it
    /// passes (always null) has no counterpart in a setting.
    /// </summary>
    public static class NorvetraSettingsExtensions
    {
        public static bool AddTextSetting(this ISettings settings, string key, string display_name, string description,
            ConnectorTextBoxValidations texttype, string defaultValue, string? dependsOn, object? tag)
            => settings.AddTextSetting(key, display_name, description, texttype, defaultValue, dependsOn);

        public static bool AddCheckBoxSetting(this ISettings settings, string key, string display_name, string description,
            string checkedValue, string uncheckedValue, bool defaultChecked, string? dependsOn, object? tag)
            => settings.AddCheckBoxSetting(key, display_name, description, checkedValue, uncheckedValue, defaultChecked, dependsOn);

        public static bool AddBrowseSetting(this ISettings settings, string id, string displayname, string tooltip)
            => settings.AddBrowseSetting(id, displayname, tooltip, ConnectorBrowseButtons.CustomBrowseButton);
    }

    /// <summary>
    /// Result codes the Norvetra connector's page browse (140) gives as ActionResult: done, closed without a
    /// choice, and a failure that stops the job.
    /// </summary>
    public enum ReturnCode
    {
        Success = ActionResult.UserAccepted,
        UserInputAborted = ActionResult.UserCancelled,
        ActionAbortWorkflow = ActionResult.Halt,
    }

    /// <summary>Field type names the Norvetra connector (140) gives its upload fields.</summary>
    public static class SdkFieldTypes
    {
        public const string STRING = "String";
        public const string BOOLEAN = "Boolean";
    }
}

namespace PriraTor.Connectors.Sdk.Client.Actions.Upload
{
    /// <summary>
    /// AddField and AddFieldSet in the parameter names the Norvetra connector (140) uses: description is the
    /// static default, isReadonly whether the field keeps it, inheritFromType the chosen type, value and
    /// copyModeFlags the two lengths, isIgnored the custom-lookup flag; originalFieldSetDefinition the template copied.
    /// </summary>
    public static class NorvetraFieldExtensions
    {
        public static ITargetFieldDefinition AddField(this ICustomFields fields, string name, string description, bool isReadonly, IEnumerable<string> fieldTypes,
            string inheritFromType, int value, int copyModeFlags, ValueRequiredTypes required, bool isIgnored)
            => fields.AddField(name, description, isReadonly, fieldTypes, inheritFromType, value, copyModeFlags, required, isIgnored);

        public static ITargetFieldDefinition AddField(this IFieldSetDefinition field_set, string name, string description, bool isReadonly, IEnumerable<string> fieldTypes,
            string inheritFromType, int value, int copyModeFlags, ValueRequiredTypes required, bool isIgnored)
            => field_set.AddField(name, description, isReadonly, fieldTypes, inheritFromType, value, copyModeFlags, required, isIgnored);

        public static IFieldSetDefinition AddFieldSet(this ICustomFields fields, string name, IReadOnlyFieldSetDefinition originalFieldSetDefinition, ValueRequiredTypes required)
            => fields.AddFieldSet(name, originalFieldSetDefinition, required);

        public static IFieldSetDefinition AddFieldSet(this IFieldSetDefinition field_set, string name, IFieldSetDefinition originalFieldSetDefinition, ValueRequiredTypes required)
            => field_set.AddFieldSet(name, originalFieldSetDefinition, required);

        /// <summary>A template field set whose field names are the ones the connector adds (no arbitrary names).</summary>
        public static IFieldSetDefinition AddFieldSet(this IFieldTemplates templates, string name, IEnumerable<string> field_types)
            => templates.AddFieldSet(name, field_types, false);
    }
}
