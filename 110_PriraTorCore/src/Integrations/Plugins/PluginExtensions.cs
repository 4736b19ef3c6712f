using PriraTor.Integrations.Plugins;

namespace PriraTor.Core.Integrations.Plugins
{
    internal static class PluginExtensions
    {
		// 3 way logic here
		// ANY listed -> return true if any interface is supported and licensed.
		// ALL listed -> return true if all listed are supported and all are licensed.
		// NONE listed -> return true if the plugin supports no licensed interface.
        public static bool MatchesFilter(this Plugin plugin, PluginFilters filter)
        {
            // no filters or the "any" filter specified
            if (filter == PluginFilters.None || (filter == PluginFilters.SupportsAny)) //Check for any
            {
				// SupportsAny is just a combination of other filter flags.
                bool supported = plugin.SupportsJobImport && CheckLicense(plugin, PluginInterfaces.Import) ||
                                 plugin.SupportsJobOutput && CheckLicense(plugin, PluginInterfaces.Output) ||
                                 plugin.SupportsKfiBrowse && CheckLicense(plugin, PluginInterfaces.KFI) ||
                                 plugin.SupportsUpload && CheckLicense(plugin, PluginInterfaces.Upload);

                // None is the inverse of SupportsAny. It keeps only plugins that have no interface
                // which is both supported and licensed.
                if (filter == PluginFilters.None) // Check for none
                {
                    // no filters specified, so return all plugins that are unsupported
                    return !supported;
                }
                else // if any was specified
                {
                    return supported;
                }
            }
            else // check if all filters are supported
            {
                // The remaining flags combine. Each requested flag is checked on its own, and the
                // first one that is unsupported or unlicensed rejects the plugin.
                if (filter.HasFlag(PluginFilters.SupportsImportDocument))
                {
                    // Import was required, so return false if Import not supported or not licensed
                    if (!plugin.SupportsJobImport || !CheckLicense(plugin, PluginInterfaces.Import))
                    {
					    return false;
				    }
                }
                if (filter.HasFlag(PluginFilters.SupportsOutputDocument))
                {
                    // Output was required, so return false if Output not supported or not licensed
                    if (!plugin.SupportsJobOutput || !CheckLicense(plugin, PluginInterfaces.Output))
                    {
					    return false;
				    }
                }
                if (filter.HasFlag(PluginFilters.SupportsKfiBrowsing))
                {
                    // KFI browsing was required, so return false if KFI not supported or not licensed
                    if (!plugin.SupportsKfiBrowse || !CheckLicense(plugin, PluginInterfaces.KFI))
                    {
					    return false;
				    }
                }
                if (filter.HasFlag(PluginFilters.SupportsUploadDocument))
                {
                    // Upload was required, so return false if Upload not supported or not licensed
                    if (!plugin.SupportsUpload || !CheckLicense(plugin, PluginInterfaces.Upload))
                    {
					    return false;
				    }
                }
				// All specified flags were supported and licensed.
                return true;
            }
        }

		//Check whether the interface is licensed
        public static bool CheckLicense(this Plugin plugin, PluginInterfaces plugin_interface)
        {
            // Maps an interface to its licence flag. Values not listed fall through to the default
            // and count as licensed.
            switch (plugin_interface)
            {
                case PluginInterfaces.Import:
                    return plugin.LicensedForOutput;
                case PluginInterfaces.Output:
                    return plugin.LicensedForOutput;
                case PluginInterfaces.KFI:
                    return plugin.LicensedForKfi;
                case PluginInterfaces.Upload:
                    return plugin.LicensedForUpload;
                default:
                    return true;
            }
        }
    }
}
