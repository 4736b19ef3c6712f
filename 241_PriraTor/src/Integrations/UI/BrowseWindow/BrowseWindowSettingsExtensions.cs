/*
 * Registers the three browse window settings in an ISettings store and reads them back as an
 * IBrowseWindowSettings. Key names and the text of list choices come from BrowseWindowSettings, so
 * stored values stay in the form its parsers accept.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Integrations.UI.BrowseWindow
{
	public static class BrowseWindowSettingsExtensions
	{
		/// <summary>
		/// Returns true only when it adds the settings, which happens only when none of the three
		/// keys exist. If even one exists, nothing is added and it returns false.
		/// </summary>
		public static bool AddBrowseWindowSettings(this ISettings settings, string window_prefix = "")
		{
			// Check any one as they should all be present / removed together
			if (!settings.Contains(window_prefix + BrowseWindowSettings.BROWSE_FORM_POSITION)
				&& !settings.Contains(window_prefix + BrowseWindowSettings.BROWSE_WINDOW_DISPLAY_TYPE)
				&& !settings.Contains(window_prefix + BrowseWindowSettings.BROWSE_WINDOW_SORT_TYPE)
				)
			{
				settings.AddTextSetting(window_prefix + BrowseWindowSettings.BROWSE_FORM_POSITION
				  , "Form Position"
				  , string.Empty
				  , ConnectorTextBoxValidations.None
				  , string.Empty);

				// Make default value the first 
				string default_display_type = BrowseWindowSettings.SerialiseDisplayType(DisplayTypes.Tiles);
				// Choices come from every enum value passed through the serialiser, in enum value
				// order. A new enum member therefore shows up as a choice with no change here.
				IEnumerable<string> display_types = Enum.GetValues(typeof(DisplayTypes)).Cast<DisplayTypes>().Select(BrowseWindowSettings.SerialiseDisplayType);
				settings.AddListSetting(window_prefix + BrowseWindowSettings.BROWSE_WINDOW_DISPLAY_TYPE
				  , "Browse Window Display Type"
				  , "Specify how the Window displays items"
				  , ConnectorEditModes.ReadEdit
				  , default_display_type
				  , display_types);

				// The default written here is By Type, while ParseSortType falls back to None for
				// a blank or unknown value.
				string default_sort_type = BrowseWindowSettings.SerialiseSortType(SortTypes.ByType);
				IEnumerable<string> sort_types = Enum.GetValues(typeof(SortTypes)).Cast<SortTypes>().Select(BrowseWindowSettings.SerialiseSortType);
				settings.AddListSetting(window_prefix + BrowseWindowSettings.BROWSE_WINDOW_SORT_TYPE
				  , "Browse Window Sort Type"
				  , "Specify how the Window sorts items"
				  , ConnectorEditModes.ReadEdit
				  , default_sort_type
				  , sort_types);

				// Hide the form position as the user does not need to know what this is
				settings[window_prefix + BrowseWindowSettings.BROWSE_FORM_POSITION].Visible = false;

				return true;
			}
			return false;
		}
		/// <summary>
		/// Use the same prefix given to AddBrowseWindowSettings so that the keys it created are the
		/// ones read.
		/// </summary>
		public static IBrowseWindowSettings LoadBrowseWindowSettings(this ISettings settings, string window_prefix = "")
		{
			BrowseWindowSettings browse_settings = new BrowseWindowSettings();
			browse_settings.Load(settings, window_prefix);
			return browse_settings;
		}
	}
}
