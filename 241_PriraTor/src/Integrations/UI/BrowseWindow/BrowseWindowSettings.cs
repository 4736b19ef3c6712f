/*
 * Reads and writes a browse window's position, display type and sort type in an ISettings store,
 * under keys made from an optional prefix plus fixed names. That prefix lets several windows keep
 * separate settings in one store. The static parse and serialise pairs turn each enum into its
 * stored text and back, and the extensions class also uses them to build the list choices.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using System;
using System.Collections.Generic;

namespace PriraTor.Integrations.UI.BrowseWindow
{
    public class BrowseWindowSettings : IBrowseWindowSettings
    {
        public const string BROWSE_FORM_POSITION = "BrowseFormPosition";
        public const string BROWSE_WINDOW_DISPLAY_TYPE = "BrowseWindowDisplayType";
		public const string BROWSE_WINDOW_SORT_TYPE = "BrowseWindowSortType";

		public WindowPosition FormPosition { get; set; }
        public DisplayTypes DisplayType { get; set; }
        public SortTypes SortType { get; set; }

        /// <summary>
        /// FormPosition is always replaced, so a blank stored position leaves a fresh
        /// WindowPosition with its default values.
        /// </summary>
        public void Load(ISettings settings, string prefix = "")
        {
            FormPosition = new WindowPosition();
            if (!string.IsNullOrEmpty(settings[prefix + BROWSE_FORM_POSITION].Value))
            {
                FormPosition.ReadFromString(settings[prefix + BROWSE_FORM_POSITION].Value);
            }

            DisplayType = ParseDisplayType(settings[prefix + BROWSE_WINDOW_DISPLAY_TYPE].Value);
			SortType = ParseSortType(settings[prefix + BROWSE_WINDOW_SORT_TYPE].Value);
		}

        /// <summary>
        /// FormPosition must be set, by Load or directly, before Save, or it throws before any key
        /// is written.
        /// </summary>
        public void Save(ISettings settings, string prefix = "")
        {
            if (FormPosition == null)
            {
                throw new NullReferenceException("FormPosition is null");
            }

            settings[prefix + BROWSE_FORM_POSITION].Value = FormPosition.WriteToString();
            settings[prefix + BROWSE_WINDOW_DISPLAY_TYPE].Value = SerialiseDisplayType(DisplayType);
			settings[prefix + BROWSE_WINDOW_SORT_TYPE].Value = SerialiseSortType(SortType);
		}


		/// <summary>
		/// Matching ignores case, so the "By Id" written by SerialiseSortType round-trips as "by
		/// id". Null, or any text not listed, falls back to None.
		/// </summary>
		public static SortTypes ParseSortType(string sort_type)
		{
			switch (sort_type?.ToLower())
			{
				case "none": 
					return SortTypes.None;
				case "by id": 
					return SortTypes.ById;
				case "by name": 
					return SortTypes.ByName;
				case "by type": 
					return SortTypes.ByType;
			}
			return SortTypes.None;
		}
		public static string SerialiseSortType(SortTypes sort_type)
		{
			switch (sort_type)
			{
				case SortTypes.ById: return "By Id";
				case SortTypes.ByName: return "By Name";
				case SortTypes.ByType: return "By Type";
				default: return "None";
			}
		}

		/// <summary>
		/// As with sort types, matching ignores case. Null or unknown text gives Tiles, the same
		/// value SerialiseDisplayType writes by default.
		/// </summary>
		public static DisplayTypes ParseDisplayType(string sort_type)
		{
			switch (sort_type?.ToLower())
			{
				case "tiles":
					return DisplayTypes.Tiles;
				case "list":
					return DisplayTypes.List;
			}
			return DisplayTypes.Tiles;
		}
		public static string SerialiseDisplayType(DisplayTypes display_type)
		{
			switch (display_type)
			{
				case DisplayTypes.Tiles: return "Tiles";
				case DisplayTypes.List: return "List";
				default: return "Tiles";
			}
		}
	}
}
