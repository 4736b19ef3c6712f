namespace PriraTor.Connectors.HPRecordsManager.Client.Actions
{
    using PriraTor.Connectors.Sdk.Client;
    using PriraTor.Connectors.Sdk.Client.Actions;
    using PriraTor.Connectors.HPRecordsManager.Common;
    using PriraTor.Connectors.HPRecordsManager.Library;

    /// <summary>
    /// Provides lookup/browse features for location fields types
    /// </summary>
    internal class KfiLocationsBrowseProvider : KfiBaseBrowseProvider, IKfiBrowse
    {
        private const string ALLOW_MULTI_SELECT_PARAM_ID = "AllowMultiSelect";
        private const string LOCATION_STATUS_PARAM_ID = "LocationStatus";
        private const string LOCATION_TYPE_PARAM_ID = "LocationType";
        private const string LOOKUP_SELECTION_PARAM_ID = "LookupSelection";

        private const string LOCATION_STATUS_ACTIVE = "Active";
        private const string LOCATION_STATUS_INACTIVE = "Inactive";
        private const string LOCATION_STATUS_BOTH = "Both";

        private const string LOCATION_TYPE_INTERNAL = "Internal";
        private const string LOCATION_TYPE_EXTERNAL = "External";
        private const string LOCATION_TYPE_BOTH = "Both";

        private const string LOOKUP_SELECTION_ALL = "All";
        private const string LOOKUP_SELECTION_FAVOURITES = "Favourites";

        /// <summary>
        /// The option strings must match the case labels in CreateLocationDialogOptions exactly, or
        /// a selection will set no flags.
        /// </summary>
        private static string[] LOCATION_STATUS_OPTIONS = new string[] { "Active", "Inactive", "Both" };
        private static string[] LOCATION_TYPE_OPTIONS = new string[] { "Internal", "External", "Both" };
        private static readonly string[] LOOKUP_SELECTION_OPTIONS = new[] { LOOKUP_SELECTION_ALL, LOOKUP_SELECTION_FAVOURITES };

        public KfiLocationsBrowseProvider(Connector connector) : base(connector) { }

        public override bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
        {
            kfi_field_settings.AddCheckBoxSetting(
                id_: ALLOW_MULTI_SELECT_PARAM_ID,
                name: "Allow Multiple Selections",
                description: "Allow multiple selections when browsing containers or records",
                checked_value: "True",
                unchecked_value: "False",
                is_checked: true
            );

            kfi_field_settings.AddListSetting(
                id: LOCATION_STATUS_PARAM_ID,
                name: "Location Status",
                description: "Select the status filter to use when browsing for locations",
                edit_mode: ConnectorEditModes.ReadonlyList,
                default_value: LOCATION_STATUS_BOTH,
                options: LOCATION_STATUS_OPTIONS
            );

            kfi_field_settings.AddListSetting(
                id: LOCATION_TYPE_PARAM_ID,
                name: "Location Type",
                description: "Select the type filter to use when browsing for locations",
                edit_mode: ConnectorEditModes.ReadonlyList,
                default_value: LOCATION_TYPE_BOTH,
                options: LOCATION_TYPE_OPTIONS
            );

            kfi_field_settings.AddListSetting(
                id: LOOKUP_SELECTION_PARAM_ID,
                name: "Lookup Selection",
                description: "The default selection to apply when browsing for locations",
                edit_mode: ConnectorEditModes.ReadonlyList,
                default_value: LOOKUP_SELECTION_ALL,
                options: LOOKUP_SELECTION_OPTIONS
            );

            return true;
        }

        protected override ActionResult DoBrowse(IContext context, ISettings kfi_field_settings, Connection connection, string field_value, ref string return_value, ref bool allow_update_prompt, ref string update_prompt_message)
        {
            // The dialog options are built from settings on each browse, so edits to the settings
            // take effect on the next browse.
            LocationDialogOptions browse_options = CreateLocationDialogOptions(kfi_field_settings);

            ILocationInfo location = connection.ClientProxy.BrowseLocations(browse_options, context.OwnerWindowHandle);
            if (location == null)
                return ActionResult.Cancelled;

            // The displayed text comes from CommonFunctions.GetLocationString, not from a single
            // property of the location.
            return_value = CommonFunctions.GetLocationString(location);
            update_prompt_message = "Existing Location Value Detected";
            allow_update_prompt = kfi_field_settings[ALLOW_MULTI_SELECT_PARAM_ID].Checked;


            return ActionResult.Success;
        }

        internal static LocationDialogOptions CreateLocationDialogOptions(ISettings kfi_field_settings)
        {
            // Any value that matches no case leaves the LocationDialogOptions defaults in place
            // for that group of options.
            var browse_options = new LocationDialogOptions();

            switch (kfi_field_settings[LOCATION_STATUS_PARAM_ID].Value)
            {
                case LOCATION_STATUS_ACTIVE: browse_options.ShowActiveLocations = true; browse_options.ShowInactiveLocations = false; break;
                case LOCATION_STATUS_INACTIVE: browse_options.ShowActiveLocations = false; browse_options.ShowInactiveLocations = true; break;
                // Both flags are set to true by chained assignment.
                case LOCATION_STATUS_BOTH: browse_options.ShowActiveLocations = browse_options.ShowInactiveLocations = true; break;
            }

            switch (kfi_field_settings[LOCATION_TYPE_PARAM_ID].Value)
            {
                case LOCATION_TYPE_INTERNAL: browse_options.ShowInternalLocations = true; browse_options.ShowExternalLocations = false; break;
                case LOCATION_TYPE_EXTERNAL: browse_options.ShowInternalLocations = false; browse_options.ShowExternalLocations = true; break;
                case LOCATION_TYPE_BOTH: browse_options.ShowInternalLocations = browse_options.ShowExternalLocations = true; break;
            }

            switch (kfi_field_settings[LOOKUP_SELECTION_PARAM_ID].Value)
            {
                // The initial selection only chooses the dialog's starting view, not a filter on
                // the result.
                case LOOKUP_SELECTION_ALL: browse_options.InitialSelection = LocationSelections.SelectAll; break;
                case LOOKUP_SELECTION_FAVOURITES: browse_options.InitialSelection = LocationSelections.SelectFavourites; break;
            }

            return browse_options;
        }
    }
}
