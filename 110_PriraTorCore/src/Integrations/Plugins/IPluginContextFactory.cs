// Interface the code implements and calls; written from its implementors (PluginServices.cs).
using Microsoft.Extensions.Logging;
using PriraTor.Collections;
using PriraTor.Core.Integrations.Plugins;
using PriraTor.Core.Settings;
using PriraTor.Placeholders;
using PriraTor.Plugins.Manifest;

namespace PriraTor.Core.Integrations.Plugins;

public interface IPluginContextFactory
{
    PluginContext CreateContext(string plugin_id, bool suppress_dialogs, IntPtr owner_hwnd, PlaceholderReplacer placeholder_replacer, InvariantCaseInsensitiveDictionary<string>? adhoc_settings);
}
