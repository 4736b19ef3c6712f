using System.Collections.Generic;

namespace PriraTor.Connectors.Sdk.Service.Actions.Upload
{
    /// <summary>
    /// AddField in the form the Google Drive connector (109) calls it: 'required' makes the user give the field a value.
    /// </summary>
    public static class GoogleDriveFieldSetDefinitionExtensions
    {
        public static ITargetFieldDefinition AddField(this IFieldSetDefinition field_set, string name, string static_value_default, bool required,
            IEnumerable<string> field_types, string selected_type)
            => field_set.AddField(name, static_value_default, false, field_types, selected_type, 0, 0,
                required ? ValueRequiredTypes.UserMandatory : ValueRequiredTypes.Optional);
    }
}
