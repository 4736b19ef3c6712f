/*
 * Reads and saves connection-profile settings for plugin targets. The plugin named by the
 * profile's TargetId is looked up and loaded before use. Reading takes parameters from the
 * profile's PluginSettings and overlays caller values. Saving starts from the plugin's own
 * parameter set, overlays caller values and writes every parameter back into the profile's
 * PluginSettings properties. Incoming settings are matched to parameters by Id.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Integrations;
using PriraTor.Core.Integrations.Plugins;
using PriraTor.Integrations.Authentication.OAuth2;
using PriraTor.Integrations.Plugins;
using PriraTor.Placeholders;
using PriraTor.Server.Web.ConnectionProfiles;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.Server.Web.ConnectionProfiles;

public class PluginConnectionSettingsProvider(AppContext app_context, PlaceholderReplacer placeholder_replacer,
    IPluginsManager plugins_manager, ILogger logger) : IConnectionSettingsManager
{
    private readonly AppContext _appContext = app_context;
    private readonly PlaceholderReplacer _placeholderReplacer = placeholder_replacer;
    private readonly IPluginsManager _pluginsManager = plugins_manager;
    private readonly ILogger _logger = logger;

    public string GetTargetDisplayName(string plugin_id)
    {
        // Unknown plugin ids give an empty string, unlike the connector provider, which gives
        // null.
        if (!_pluginsManager.ContainsId(plugin_id))
        {
            return string.Empty;
        }
        var plugin = _pluginsManager[plugin_id];
        return plugin.DisplayName;
    }

    /// <summary>
    /// Throws an exception naming the id when no plugin has it; otherwise EnsureLoaded runs before
    /// the plugin is returned.
    /// </summary>
    private Plugin GetPluginAndEnsureLoaded(string plugin_id)
    {
        var plugin = _pluginsManager.ItemById(plugin_id);
        if (plugin == null)
        {
            throw new Exception($"Could not find plugin '{plugin_id}'");
        }
        plugin.EnsureLoaded();
        return plugin;
    }

    public IList<ConnectionSetting> GetConnectionSettings(ConnectionProfileConfiguration connection_profile, IList<ConnectionSetting> apply_values = null)
    {
        var plugin = GetPluginAndEnsureLoaded(connection_profile.TargetId);
        var plugin_parameters = PluginsUtil.GetPluginConnectionParameters(connection_profile.PluginSettings, plugin, _logger);
        if (plugin_parameters == null)
        {
            //Means there are no parameters to be set
            return new List<ConnectionSetting>();
        }

        if (apply_values != null)
        {
            foreach (var item in apply_values)
            {
                // An index of -1 means the plugin has no parameter with that Id, and the value is
                // skipped.
                var plugin_parameter_index = PluginsUtil.PluginParameterIDIndex(item.Id, plugin_parameters, _logger);
                if (plugin_parameter_index > -1)
                {
                    // The element is read, changed and stored back so the change lands in the list
                    // even if the parameter type is a value type.
                    var new_plugin_param = plugin_parameters[plugin_parameter_index];
                    new_plugin_param.Value = item.Value;
                    plugin_parameters[plugin_parameter_index] = new_plugin_param;
                }
            }
        }
        return plugin_parameters.Select(ConnectionSettingMapper.Map).ToArray();
    }

    public OAuth2AuthenticationOptions GetAuthenticationOptions(ConnectionProfileConfiguration connection_profile,
        IList<ConnectionSetting> connection_settings)
    {
        // No OAuth2 options are offered for plugins; null is returned for every profile.
        return null;
    }

    public bool SaveConnectionSettings(ConnectionProfileConfiguration connection_profile, IList<ConnectionSetting> connection_settings)
    {
        var plugin = GetPluginAndEnsureLoaded(connection_profile.TargetId);
        // Starts from parameters cloned by CloneParametersWithDefaultValues, not from the
        // profile's stored values, so parameters missing from connection_settings keep the cloned
        // value.
        var plugin_parameters = plugin.ConnectionInterface.ConnectionParameters.CloneParametersWithDefaultValues();
        if (plugin_parameters != null)
        {
            foreach (var item in connection_settings)
            {
                var plugin_parameter_index = PluginsUtil.PluginParameterIDIndex(item.Id, plugin_parameters, _logger);
                if (plugin_parameter_index > -1)
                {
                    var new_plugin_param = plugin_parameters[plugin_parameter_index];
                    new_plugin_param.Value = item.Value;
                    plugin_parameters[plugin_parameter_index] = new_plugin_param;
                }
            }
            // Each parameter is written with its Id, default value, encryption and path flags and
            // current value, so the stored properties follow the plugin's whole parameter set.
            foreach (var plugin_setting in plugin_parameters)
            {
                ConfigHelper.SetSettingValue(connection_profile.PluginSettings.Properties, 
                    plugin_setting.ID, 
                    plugin_setting.DefaultValue, 
                    plugin_setting.PluginPropertyIsEncrypted(), 
                    plugin_setting.PluginPropertyIsPath(), 
                    plugin_setting.Value, 
                    _logger);
            }
        }
        // True is returned whether or not the plugin had parameters to write.
        return true;
    }
}
