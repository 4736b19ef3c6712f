/*
 * Builds the settings records a plug-in gives its host and grows the arrays that hold them.
 * CreateParameter and CreateField fill every member from the arguments, and AddField and
 * AddParameter append one item to an array passed by ref, so the caller's variable ends up holding
 * the larger array.
 */
namespace PriraTor.Interfaces
{
    /// <summary>
    /// Builds the parameter and upload field structures a plug-in hands to its host.
    /// </summary>
    public class Helper
    {
        /// <summary>
        /// Value starts out equal to default_value, so a new parameter already holds its default.
        /// LookupValues is an empty array rather than null, so code can read its Length without a
        /// null check.
        /// </summary>
        public UserConfigurableParameter CreateParameter(string id, string display_name, ParameterType parameter_type, string default_value, string tooltip, bool change_requires_connection = false)
        {
            return new UserConfigurableParameter
            {
                ID = id,
                DisplayName = display_name,
                ParameterType = parameter_type,
                DefaultValue = default_value,
                Value = default_value,
                Tooltip = tooltip,
                LookupValues = new string[0],
                ChangeRequiresConnection = change_requires_connection,
            };
        }

        /// <summary>
        /// The lookup array is stored as the same array object, not a copy, so later changes to its
        /// elements show up in the parameter.
        /// </summary>
        public UserConfigurableParameter CreateLookupParameter(string id, string display_name, ParameterType parameter_type, string default_value, string tooltip, ref string[] lookup_values, bool change_requires_connection = false)
        {
            var parameter = CreateParameter(id, display_name, parameter_type, default_value, tooltip, change_requires_connection);
            parameter.LookupValues = lookup_values;
            return parameter;
        }

        /// <summary>
        /// Value starts as static_value_default, and FieldTypes keeps the caller's array object.
        /// </summary>
        public UploadTargetField CreateField(string field_name, string static_value_default, bool default_to_static_value, ref string[] field_types, string selected_type,
            bool is_system_mandatory, bool user_mandatory_default, int system_max_length, int user_max_length_default, bool is_custom_lookup)
        {
            return new UploadTargetField
            {
                FieldName = field_name,
                Value = static_value_default,
                StaticValueDefault = static_value_default,
                DefaultToStaticValue = default_to_static_value,
                FieldTypes = field_types,
                SelectedType = selected_type,
                isSystemMandatory = is_system_mandatory,
                UserMandatoryDefault = user_mandatory_default,
                SystemMaxLength = system_max_length,
                UserMaxLengthDefault = user_max_length_default,
                isCustomLookup = is_custom_lookup,
            };
        }

        /// <summary>Appends a field to a plug-in's field array (CalneTix, 149, builds its built-in fields so).</summary>
        public void AddField(ref UploadTargetField[] fields, ref UploadTargetField field)
        {
            // A null array counts as empty: for null, Array.Resize makes a new one-element array
            // and the field goes in slot 0. Otherwise each call copies into an array one longer,
            // and the ref hands the new array back to the caller.
            var length = fields?.Length ?? 0;
            System.Array.Resize(ref fields, length + 1);
            fields[length] = field;
        }

        /// <summary>Appends a parameter to a plug-in's parameter array (CalneTix, 149, builds its KFI parameters so).</summary>
        public void AddParameter(ref UserConfigurableParameter[] parameters, ref UserConfigurableParameter parameter)
        {
            // Same growth as AddField: 3 parameters become 4, with the new one at index 3.
            var length = parameters?.Length ?? 0;
            System.Array.Resize(ref parameters, length + 1);
            parameters[length] = parameter;
        }
    }
}
