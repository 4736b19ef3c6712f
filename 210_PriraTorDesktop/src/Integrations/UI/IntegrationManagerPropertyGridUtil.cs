/*
 * Moves integration settings between a property grid and an IIntegrationSettings collection,
 * matching each setting to a grid row named by the prefix plus the setting id. Loading adds rows,
 * updating pushes current values into existing rows, and extracting copies edited state back, so
 * all three calls must use the same prefix. Exceptions are logged and not rethrown, so a failure
 * midway leaves the earlier settings already handled.
 */
using Microsoft.Extensions.Logging;
using PriraTor.Core.Integrations;
using PriraTor.Desktop.UI.WinForms.Controls;
using PropertyGrid = PriraTor.Desktop.UI.WinForms.Controls.PropertyGrid;

namespace PriraTor.Desktop.Integrations.UI;

internal static class IntegrationManagerPropertyGridUtil
{
	/// <summary>
	/// Copies enabled, value and visibility back from the grid into each setting whose prefixed id
	/// the grid holds; settings absent from the grid keep their values. Does nothing when settings
	/// is null. Returns the settings it was given (filled in).
	/// </summary>
	internal static IIntegrationSettings ExtractSettingsFromPropertyGrid( PropertyGrid property_grid, IIntegrationSettings settings, ILogger logger, string prefix = "" )
	{
		if (settings == null)
		{
			return settings;
		}
		try
		{
			for (int i = 0;i < settings.Count; i++)
			{
				IIntegrationSetting integrationSetting =settings[ i ];
				// Example: prefix "conn." and id "Url" give the row "conn.Url"; settings whose row
				// is missing from the grid are skipped.
				string id = prefix + integrationSetting.Id;
				if (property_grid.Contains( id ))
				{
					integrationSetting.Enabled = property_grid[id].Enabled;
					integrationSetting.Value = property_grid[id].Value;
					integrationSetting.Visible = property_grid[id].Visible;
				}
			}
		}
		catch (Exception ex)
		{
			logger.LogError( "{ex}", ex );
		}
		return settings;
	}

	internal static void LoadSettingsIntoPropertyGrid(
		PropertyGrid property_grid,
		IIntegrationSettings settings,
		ILogger logger,
		string prefix = "",
		string default_category = "" )
	{
		if (settings == null)
		{
			return;
		}
		// Layout stays suspended across every AddProperty call and is resumed in finally, even if
		// one call throws.
		property_grid.SuspendLayout();
		try
		{
			for (int i = 0;i < settings.Count; i++)
			{
				IIntegrationSetting integrationSetting =settings[ i ];
				string id = prefix + integrationSetting.Id;
				// Settings with a ParentId are grouped under the prefixed parent id; the rest fall
				// back to default_category.
				string text = default_category;
				if (!string.IsNullOrEmpty( integrationSetting.ParentId ))
				{
					text = prefix + integrationSetting.ParentId;
				}
				property_grid.AddProperty( id, text, integrationSetting.Tooltip, integrationSetting.Value, integrationSetting.DefaultValue, integrationSetting.LookupValues?.ToArray() ?? Array.Empty<string>(), integrationSetting.CheckedValue, integrationSetting.UncheckedValue, integrationSetting.SettingEditor, integrationSetting.TextBoxValidation, integrationSetting.BrowseButtonType, integrationSetting.DisplayName, integrationSetting.Locked, integrationSetting.Visible, integrationSetting.Enabled );
			}
		}
		catch (Exception ex)
		{
			logger.LogError( "{ex}", ex );
		}
		finally
		{
			property_grid.ResumeLayout();
		}
	}

	internal static void UpdateSettingsInPropertyGrid(
		PropertyGrid property_grid,
		IIntegrationSettings settings,
		ILogger logger,
		string prefix = "",
		int skip_index = -1 )
	{
		if (settings == null)
		{
			return;
		}
		// Change events are held off while values are written into the grid, and
		// ResumeChangeEvents runs in finally.
		property_grid.SuspendChangeEvents();
		try
		{
			for (int i = 0;i < settings.Count; i++)
			{
				// The default skip_index of -1 matches no index, so every setting that has a row
				// in the grid is updated.
				if (i != skip_index)
				{
					IIntegrationSetting integrationSetting =settings[ i ];
					string id = prefix + integrationSetting.Id;
					if (property_grid.Contains( id ))
					{
						property_grid[id].Value = integrationSetting.Value;
						property_grid[id].Visible = integrationSetting.Visible;
						property_grid[id].Enabled = integrationSetting.Enabled;
					}
				}
			}
		}
		catch (Exception ex)
		{
			logger.LogError( "{ex}", ex );
		}
		finally
		{
			property_grid.ResumeChangeEvents();
		}
	}
}
