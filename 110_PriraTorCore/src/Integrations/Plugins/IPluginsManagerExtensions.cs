using PriraTor.Integrations.Plugins;

namespace PriraTor.Core.Integrations.Plugins
{
    /// <summary>
    /// Static class holding a number of extension methods to the IPluginsManager interface.
    /// </summary>
    public static class IPluginsManagerExtensions
    {
        /// <summary>
        /// Test for the presence of a given plugin name.
        /// </summary>
        /// <param name="plugins_manager">The plugin manager instance to test.</param>
        /// <param name="name">The name to search for.</param>
        /// <returns>True if the name is present within the list.</returns>
        public static bool ContainsName(this IPluginsManager plugins_manager, string name)
        {
            // A null or empty name returns false without scanning. The match uses the current
            // culture and ignores case, so the result can depend on the calling thread's culture.
            return !string.IsNullOrEmpty(name) && plugins_manager.Any(i => string.Equals(i.DisplayName, name, StringComparison.CurrentCultureIgnoreCase));
        }

        /// <summary>
        /// Test for the presence of a given plugin id.
        /// </summary>
        /// <param name="plugins_manager">The plugin manager instance to test.</param>
        /// <param name="id">The id to search for.</param>
        /// <returns>True if the id is present within the list.</returns>
        public static bool ContainsId(this IPluginsManager plugins_manager, string id)
        {
            // A null or empty id returns false without scanning. Ids are matched like names, using
            // current-culture, case-insensitive comparison.
            return !string.IsNullOrEmpty(id) && plugins_manager.Any(i => string.Equals(i.Id, id, StringComparison.CurrentCultureIgnoreCase));
        }

        /// <summary>
        /// Returns a copy of the plugin list item with a matching ID.
        /// </summary>
        /// <param name="plugins_manager">The plugin manager instance to examine.</param>
        /// <param name="id">The plugin id to search for.</param>
        /// <returns>The plugin instance with a matching id string, or null if not found.</returns>
        public static Plugin? ItemById(this IPluginsManager plugins_manager, string id)
        {
            // There is no empty-string guard here. If several ids differ only by case, the first
            // in enumeration order wins.
            return plugins_manager.FirstOrDefault(i => string.Equals(i.Id, id, StringComparison.CurrentCultureIgnoreCase));
        }

        /// <summary>
        /// Returns a copy of the plugin list item with the matching display name.
        /// </summary>
        /// <param name="plugins_manager">The plugin manager instance to examine.</param>
        /// <param name="name">The plugin name to search for.</param>
        /// <returns>The plugin instance with a matching display name, or null if not found.</returns>
        public static Plugin? ItemByName(this IPluginsManager plugins_manager, string name)
        {
            // There is no empty-string guard here. If several display names differ only by case,
            // the first in enumeration order wins.
            return plugins_manager.FirstOrDefault(i => string.Equals(i.DisplayName, name, StringComparison.CurrentCultureIgnoreCase));
        }

        /// <summary>
        /// Returns the plugin name that matches a given id.
        /// </summary>
        /// <param name="plugins_manager">The plugin manager instance to examine.</param>
        /// <param name="id">The Id to look for.</param>
        /// <returns>The display name that matches the id, or an empty string if not present. </returns>
        public static string NameFromId(this IPluginsManager plugins_manager, string id)
        {
            // This guard makes a null or empty id return an empty string instead of being matched.
            if (!plugins_manager.ContainsId(id))
            {
                return string.Empty;
            }

            var plugin = plugins_manager.ItemById(id);
            // The fallback keeps the result non-null, so callers can compare against an empty
            // string.
            return plugin?.DisplayName ?? string.Empty;
        }

        /// <summary>
        /// Returns the plugin Id that matches a given name.
        /// </summary>
        /// <param name="plugins_manager">The plugin manager instance to examine.</param>
        /// <param name="name">The display name to look for.</param>
        /// <returns>The id that matches the name, or an empty string if not present. </returns>
        public static string IdFromName(this IPluginsManager plugins_manager, string name)
        {
            // This guard makes a null or empty name return an empty string instead of being
            // matched.
            if (!plugins_manager.ContainsName(name))
            {
                return string.Empty;
            }

            var plugin = plugins_manager.ItemByName(name);
            // The fallback keeps the result non-null, so callers can compare against an empty
            // string.
            return plugin?.Id ?? string.Empty;
        }

        /// <summary>
        /// Returns an array of plugins matching a given set of filters.
        /// </summary>
        /// <param name="plugins_manager">The plugin manager instance to examine.</param>
        /// <param name="filter">The filter/s to apply.</param>
        /// <returns>An array of the display names.</returns>
        public static string[] PluginNamesFiltered(this IPluginsManager plugins_manager, PluginFilters filter)
        {
            // Names come back in the manager's enumeration order. ToArray takes a snapshot, so
            // later changes to the manager are not reflected.
            return PluginsFiltered(plugins_manager, filter).Select(plugin => plugin.DisplayName)
                .ToArray();
        }

        /// <summary>
        /// Returns an array of plugin ids matching a given filter.
        /// </summary>
        /// <param name="plugins_manager">The plugin manager instance to examine.</param>
        /// <param name="filter">The filter/s to apply.</param>
        /// <returns>An array of the plugin ids.</returns>
        public static string[] PluginIdsFiltered(this IPluginsManager plugins_manager, PluginFilters filter)
        {
            // Ids come back in the manager's enumeration order, snapshotted by ToArray.
            return PluginsFiltered(plugins_manager, filter).Select(plugin => plugin.Id)
                .ToArray();
        }

        /// <summary>
        /// Test for the presence of a plugin id that matches a given filter.
        /// </summary>
        /// <param name="plugins_manager">The plugin manager instance to examine.</param>
        /// <param name="plugin_id">The pluigin Id to test.</param>
        /// <param name="filter">The filter/s to apply.</param>
        /// <returns>True if the id is present and supports all interfaces in the filter.</returns>
        public static bool IdExistsFiltered(this IPluginsManager plugins_manager, string plugin_id, PluginFilters filter)
        {
            // Unlike ContainsId, an empty plugin_id is not rejected up front. It is compared
            // against each filtered plugin's Id.
            return plugins_manager.PluginsFiltered(filter).Any(plugin => plugin.Id.Equals(plugin_id, StringComparison.CurrentCultureIgnoreCase));
        }

        /// <summary>
        /// Returns a list of the Plugins matching a given filter.
        /// </summary>
        /// <param name="plugins_manager">The plugin manager instance to examine.</param>
        /// <param name="filter">The filter/s to apply.</param>
        /// <returns>An enumerable list of matching plugins.</returns>
        public static IEnumerable<Plugin> PluginsFiltered(this IPluginsManager plugins_manager, PluginFilters filter)
        {
            // This is lazy, so support and licence flags are read each time the result is
            // enumerated, not when this is called.
            return plugins_manager.Where(plugin => plugin.MatchesFilter(filter));
        }
    }
}
