/*
 * Wraps the string a handler gives back for a setting read.
 */
namespace PriraTor.PluginHost.SettingHandlers;

internal record class GetSettingValueResult(string Value);
