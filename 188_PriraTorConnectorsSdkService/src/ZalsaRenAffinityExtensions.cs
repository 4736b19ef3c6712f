using System.Collections.Generic;
using PriraTor.Connectors.Sdk.Service.Actions.Upload;

namespace PriraTor.Connectors.Sdk.Service
{
    /// <summary>
    /// The setting calls in the parameter names the ZalsaRen Affinity connector (124) uses (name, displayName,
    /// description, validation, defaultValue); each hands on to the ISettings member.
    /// </summary>
    public static class ZalsaRenAffinitySettingsExtensions
    {
        public static bool AddTextSetting(this ISettings settings, string name, string displayName, string description,
            TextBoxValidations validation = TextBoxValidations.NoValidation, string defaultValue = "")
            => settings.AddTextSetting(name, displayName, description, validation, defaultValue);

        public static bool AddPasswordSetting(this ISettings settings, string name, string displayName, string description, string defaultValue = "")
            => settings.AddPasswordSetting(name, displayName, description, defaultValue);
    }
}

namespace PriraTor.Connectors.Sdk.Service.Actions.Upload
{
    /// <summary>
    /// AddField in the parameter names the ZalsaRen Affinity connector (124) uses (availableFieldTypes,
    /// defaultFieldType, isRequired); the length serves as system maximum and user default.
    /// </summary>
    public static class ZalsaRenAffinityFieldExtensions
    {
        public static ITargetFieldDefinition AddField(this IFieldSetDefinition field_set, string name, string static_value_default, bool default_to_static_value,
            IEnumerable<string> availableFieldTypes, string defaultFieldType, int maxLength = 0, ValueRequiredTypes isRequired = ValueRequiredTypes.Optional)
            => field_set.AddField(name, static_value_default, default_to_static_value, availableFieldTypes, defaultFieldType, maxLength, maxLength, isRequired);

        public static ITargetFieldDefinition AddField(this ICustomFields custom_fields, string name, string static_value_default, bool default_to_static_value,
            IEnumerable<string> availableFieldTypes, string defaultFieldType, int maxLength = 0, ValueRequiredTypes isRequired = ValueRequiredTypes.Optional)
            => custom_fields.AddField(name, static_value_default, default_to_static_value, availableFieldTypes, defaultFieldType, maxLength, maxLength, isRequired);
    }
}
