using System.Collections.Generic;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Upload;

/// <summary>
/// Manages the adding of custom upload fields to a collection
/// </summary>
internal interface ICustomFieldsAppender
{
    /// <summary>
    /// Returns true if a field of the specified name exists in the collection
    /// </summary>
    /// <param name="name">The field name to search for</param>
    bool Contains (string name);

    /// <summary>
    /// Adds the specified field to the collection
    /// </summary>
    /// <param name="name">The field name</param>
    /// <param name="static_value_default">The default value of the field</param>
    /// <param name="default_to_static_value">Whether the field defaults to the static field value</param>
    /// <param name="field_types">The list of available field types</param>
    /// <param name="selected_type">The selected field type</param>
    /// <param name="max_length">The maximum permissible field length</param>
    /// <param name="mandatory">Whether the field is mandatory</param>
    /// <param name="is_custom_lookup">This is true if the field lookup used CustomFieldLLookUp_LookUp</param>
    void AddField (string name, string static_value_default, bool default_to_static_value, IEnumerable<string> field_types,
        string selected_type, int max_length, bool mandatory, bool is_custom_lookup);
}
