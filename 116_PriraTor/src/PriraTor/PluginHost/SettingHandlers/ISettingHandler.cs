/*
 * Shared contract for setting handlers that answer reads and accept writes by key.
 */
namespace PriraTor.PluginHost.SettingHandlers;

internal interface ISettingHandler
{
    GetSettingValueResult GetValue(SettingKey key, string default_value, bool is_encrypted, bool is_path);
    bool SetValue(SettingKey key, string new_value, bool is_encrypted, bool is_path);
}
