/*
 * Renames the stored keys of one category from one connector id to another, keeping each value, by
 * rewriting the prefix "<connector id>.<category name>.".
 */
namespace PriraTor.Core.Integrations.Connectors;

internal class ConnectorSettingsRemapper
{
    public static void RemapConnectorId(IDictionary<string, string> settings_store, ConnectorSettingCategories category,
        string original_connector_id, string new_connector_id)
    {
        // The keys are copied first because the loop removes and adds entries, which would break
        // enumeration of the live key collection.
        var initial_setting_names = settings_store.Keys.ToArray();

        var category_name = ConnectorSettingCategoryNames.GetName(category);

        // The trailing dot keeps id "a" from matching keys of id "ab". For example, with ids "a"
        // and "b", the key "a.<category>.Host" becomes "b.<category>.Host".
        var original_name = $"{original_connector_id}.{category_name}.";
        var new_name = $"{new_connector_id}.{category_name}.";

        foreach (var setting_name in initial_setting_names)
        {
            if (setting_name.StartsWith(original_name, StringComparison.CurrentCultureIgnoreCase))
            {
                var setting_id = setting_name[original_name.Length..]; // get the settings id from the full name

                var setting_value = settings_store[setting_name];

                var new_setting_id = $"{new_name}{setting_id}";

                settings_store.Remove(setting_name);
                // The prefix match ignores case, and the rest of the key keeps its original case.
                // An existing entry under the new key is overwritten.
                settings_store[new_setting_id] = setting_value;
            }
        } // for
    }
}
