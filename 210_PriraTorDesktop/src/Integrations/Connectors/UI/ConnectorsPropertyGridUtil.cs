/*
 * Copies connector settings between an ISettings collection and a PropertyGrid, keying each grid
 * property by prefix plus setting Id so several collections can share one grid.
 * LoadSettingsIntoPropertyGrid adds one property per setting. ExtractSettingsFromPropertyGrid
 * reads Enabled, Value and Visible back into the settings, and UpdateSettingsInPropertyGrid pushes
 * current values to properties already in the grid. Extract and Update skip ids the grid does not
 * contain, so a setting must be loaded under the same prefix before it can be copied either way.
 * Each method returns at once on null settings and logs an exception from its loop instead of
 * throwing, leaving settings handled before the failure already copied.
 */
using System.ComponentModel;

using PriraTor.Connectors.Sdk.Client;
using PriraTor.Core.Common;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Desktop.UI.WinForms.Controls;
using Microsoft.Extensions.Logging;
using PropertyGrid = PriraTor.Desktop.UI.WinForms.Controls.PropertyGrid;

namespace PriraTor.Desktop.Integrations.Connectors.UI;

internal class ConnectorsPropertyGridUtil
{
    /// <summary>
    /// Extract all connector settings from the PropertyGrid to the Settings collection.
    /// </summary>
    internal static void ExtractSettingsFromPropertyGrid(PropertyGrid property_grid, ISettings settings, ILogger logger, string prefix = "")
    {
        if (settings == null) return;
        try
        {
            for (int i = 0; i < settings.Count; i++)
            {
                var set = settings[i];
                var id = prefix + set.Id;
                // A setting with no property under this prefixed id, for example one loaded under
                // another prefix, keeps its current values.
                if (!property_grid.Contains(id)) continue;
                set.Enabled = property_grid[id].Enabled;
                set.Value = property_grid[id].Value;
                set.Visible = property_grid[id].Visible;
            }
        }
        catch (Exception ex)
        {
            logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Load a Settings collection into the PropertyGrid
    /// </summary>
    internal static void LoadSettingsIntoPropertyGrid(PropertyGrid property_grid, ISettings settings, ILogger logger, string prefix = "",
        string default_category = "")
    {
        if (settings == null) return;
        // Layout is suspended while properties are added and resumed in finally, so a failure part
        // way through still leaves the grid laying out again.
        property_grid.SuspendLayout();
        try
        {
            for (int i = 0; i < settings.Count; i++)
            {
                var setting = settings[i];
                var id = prefix + setting.Id;
                // A setting with a ParentId is grouped under its parent's prefixed id, and
                // otherwise under default_category; for example, prefix "A." with ParentId "Auth"
                // gives category "A.Auth".
                string category = default_category;
                if (!string.IsNullOrEmpty(setting.ParentId))
                {
                    category = prefix + setting.ParentId;
                }

                // Null text values are passed as empty strings and null lookups as an empty array,
                // and the property is read-only only when EditMode is ConnectorEditModes.ReadOnly.
                property_grid.AddProperty(id,
                    category,
                    setting.Tooltip ?? string.Empty,
                    setting.Value ?? string.Empty,
                    setting.DefaultValue ?? string.Empty,
                    setting.LookupValues?.ToArray() ?? System.Array.Empty<string>(),
                    setting.CheckedValue ?? string.Empty,
                    setting.UncheckedValue ?? string.Empty,
                    ConnectorsUtil.ConvertSettingEditorEnum(setting.SettingEditor),
                    ConnectorsUtil.ConvertTextBoxValidationEnum(setting.TextBoxValidation),
                    ConnectorsUtil.ConvertBrowseButtonEnum(setting.BrowseButtonType),
                    setting.DisplayName,
                    setting.EditMode == ConnectorEditModes.ReadOnly, // is read only
                    setting.Visible,
                    setting.Enabled
                );
            }
        }
        catch (Exception ex)
        {
            logger.LogError("{ex}", ex);
        }
        finally
        {
            property_grid.ResumeLayout();
        }
        return;
    }

    /// <summary>
    /// Update the PropertyGrid from a connector settings collection
    /// </summary>
    internal static void UpdateSettingsInPropertyGrid(PropertyGrid property_grid, ISettings settings, ILogger logger, string prefix = "", int skip_index = -1)
    {
        if (settings == null) return;
        // Change events are suspended so these writes do not raise the grid's change handlers, and
        // they resume in finally even after an error.
        property_grid.SuspendChangeEvents();
        try
        {
            for (int i = 0; i < settings.Count; i++)
            {
                // skip_index leaves one setting untouched; for example, 2 skips settings[2], while
                // the default -1 matches no index, so every setting is updated.
                if (i == skip_index) continue;
                var setting = settings[i];
                var id = prefix + setting.Id;
                if (!property_grid.Contains(id)) continue;
                property_grid[id].Value = setting.Value ?? string.Empty;
                property_grid[id].Visible = setting.Visible;
                property_grid[id].Enabled = setting.Enabled;
            }
        }
        catch (Exception ex)
        {
            logger.LogError("{ex}", ex);
        }
        finally
        {
            property_grid.ResumeChangeEvents();
        }
        return;
    }
}
