using System.Collections.Generic;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;

namespace PriraTor.Connectors.Sdk.Client
{
    /// <summary>
    /// The result the Leap connector (146) gives a browse that failed with an exception.
    /// </summary>
    public static class ActionExceptionResult
    {
        public const ActionResult GeneralException = ActionResult.Error;
    }
}

namespace PriraTor.Connectors.Sdk.Client.Actions.Upload
{
    /// <summary>
    /// AddField in the parameter names the Leap connector's cost recovery upload (146) gives the third flag
    /// (required) and the custom lookup flag (browseValue); it hands on to the AddField member.
    /// </summary>
    public static class LeapFieldSetDefinitionExtensions
    {
        public static ITargetFieldDefinition AddField(this IFieldSetDefinition field_set, string name, string static_value_default, bool required,
            IEnumerable<string> field_types, string selected_type, int system_max_length, int user_max_length_default,
            ValueRequiredTypes value_required_default, bool browseValue = false)
            => field_set.AddField(name, static_value_default, required, field_types, selected_type, system_max_length, user_max_length_default,
                value_required_default, browseValue);
    }
}

namespace PriraTor.Connectors.Sdk.Client
{
    /// <summary>
    /// AddBrowseSetting in the parameter names the Ixlevan Authority connector (131) gives it (name, description,
    /// browse_buttons, edit_modes, value); it hands on to the ISettings member.
    /// </summary>
    public static class IxlevanAuthoritySettingsExtensions
    {
        public static bool AddBrowseSetting(this ISettings settings, string id, string name, string description, ConnectorBrowseButtons browse_buttons,
            ConnectorEditModes edit_modes, string value)
            => settings.AddBrowseSetting(id, name, description, browse_buttons, edit_modes, value);
    }
}
