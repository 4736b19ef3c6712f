/*
 * Builds the PluginContext handed to a plugin from the injected logger, application settings and
 * current-user query. CreateContext clears the owner window handle when dialogs are suppressed,
 * takes the global ad hoc settings from the application configuration's plugin system properties,
 * and uses an empty dictionary when no local settings are given.
 */
using PriraTor.Collections;
using PriraTor.Core.Integrations.Plugins;
using PriraTor.Core.Settings;
using PriraTor.Placeholders;
using PriraTor.Plugins.Manifest;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Integrations.Plugins
{
    /// <summary>
    /// Provides shared operations for implementation of the <see cref="IPluginContext"/> interface when using the server framework.
    /// </summary>
    public class PluginServices : IPluginContextFactory
    {
        private readonly ILogger _logger;
        private readonly IApplicationSettingsProvider _appConfigQuery;
        private readonly ICurrentUserQuery _currentUserQuery;

        public PluginServices(ILogger logger, IApplicationSettingsProvider app_config_query, ICurrentUserQuery current_user_query)
        {
            _logger = logger;
            _appConfigQuery = app_config_query;
            _currentUserQuery = current_user_query;
        }

        public PluginContext CreateContext(string plugin_id, bool suppress_dialogs, IntPtr owner_hwnd, PlaceholderReplacer placeholder_replacer, InvariantCaseInsensitiveDictionary<string>? adhoc_settings)
        {
            // With dialogs suppressed, the owner handle is forced to zero, so the new context
            // carries no window for dialogs to attach to.
            if ( suppress_dialogs )
            {
                owner_hwnd = IntPtr.Zero;
            }
            new PluginLogger(plugin_id, _logger);

            // A null adhoc_settings becomes an empty dictionary, so local setting reads and writes
            // through the context still have a dictionary to use.
            return new PluginContext(_currentUserQuery, _logger)
			{
				GlobalAdhocSettings = _appConfigQuery.AppConfig.PluginSystemProperties,
				LocalAdhocSettings = adhoc_settings ?? [],
			    OwnerHwnd = owner_hwnd,
				PlaceholderReplacer = placeholder_replacer,
				SuppressDialogs = suppress_dialogs
            };
        }
    }
}
