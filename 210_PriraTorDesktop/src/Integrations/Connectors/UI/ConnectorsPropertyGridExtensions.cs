/*
 * Lets connector editors call the ConnectorsPropertyGridUtil settings methods with the grid as
 * receiver, passing every argument on unchanged, including the defaults declared here.
 */
using PriraTor.Connectors.Sdk.Client;
using Microsoft.Extensions.Logging;
using PropertyGrid = PriraTor.Desktop.UI.WinForms.Controls.PropertyGrid;

namespace PriraTor.Desktop.Integrations.Connectors.UI;

/// <summary>
/// The grid-first call form the connector editors use (grid.ExtractSettingsFromPropertyGrid(...));
/// each hands on to ConnectorsPropertyGridUtil.
/// </summary>
internal static class ConnectorsPropertyGridExtensions
{
    /// <summary>
    /// If prefix is omitted, the util receives an empty string, not null.
    /// </summary>
    internal static void ExtractSettingsFromPropertyGrid(this PropertyGrid property_grid, ISettings settings, ILogger logger, string prefix = "")
        => ConnectorsPropertyGridUtil.ExtractSettingsFromPropertyGrid(property_grid, settings, logger, prefix);

    /// <summary>
    /// default_category, like prefix, defaults to an empty string.
    /// </summary>
    internal static void LoadSettingsIntoPropertyGrid(this PropertyGrid property_grid, ISettings settings, ILogger logger, string prefix = "", string default_category = "")
        => ConnectorsPropertyGridUtil.LoadSettingsIntoPropertyGrid(property_grid, settings, logger, prefix, default_category);

    /// <summary>
    /// skip_index defaults to -1; only the util gives that value a meaning.
    /// </summary>
    internal static void UpdateSettingsInPropertyGrid(this PropertyGrid property_grid, ISettings settings, ILogger logger, string prefix = "", int skip_index = -1)
        => ConnectorsPropertyGridUtil.UpdateSettingsInPropertyGrid(property_grid, settings, logger, prefix, skip_index);
}
