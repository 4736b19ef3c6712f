/*
 * Provides the browse action for an index field. It defines the field's settings and, when the
 * user browses, opens a search dialog where ECM document indexes are picked and written back as
 * the field's display value. ShowBrowseDialog reads the field settings into a
 * SearchIndexProviderSettings record, then builds a search form profile either from a named
 * profile in the document schema or from the encoded Search Views text, and shows
 * SearchIndexes_Form. On OK it stores the joined indexes and persists any retained criteria.
 * Browsing the Search Profile or Search Views setting in the settings editor is routed through
 * OnBrowseSetting, which SettingDefinitions subscribes to the SettingBrowsing event.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.VelviNix.Ecm.Common;
using PriraTor.Connectors.VelviNix.Ecm.Settings;
using PriraTor.Connectors.VelviNix.Ecm.UI.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.VelviNix.Ecm.Common.Extensions;
using PriraTor.Connectors.VelviNix.Ecm.UI.Models;
using PriraTor.Connectors.VelviNix.Ecm.Library;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.Sdk.Core;

namespace PriraTor.Connectors.VelviNix.Ecm.Client.Actions
{
    internal class SearchIndexProvider : IKfiBrowse
    {
        /// <summary>
        /// These constants are the setting ids: SettingDefinitions registers them, and
        /// LoadSettings, SaveSettings and OnBrowseSetting use them as keys and switch cases, so the
        /// same strings must be used everywhere.
        /// </summary>
        private const string SEARCH_PROFILE = "SearchProfile";
        private const string SEARCH_VIEWS = "SearchViews";
        private const string RETAIN_SEARCH_CRITERIA = "RetainSearchCriteria";
        private const string FORM_POSITION = "FormPosition";
        private const string SAVED_SEARCHES = "SavedSearches";
        private const string LAST_SEARCH_VIEW_NAME = "LastSearchViewName";

        /// <summary>
        /// Supplies ECM clients and the document schema to both the browse dialog and the setting
        /// browse handlers.
        /// </summary>
        private readonly IClientConnector _connector;

        public SearchIndexProvider(IClientConnector connector)
        {
            _connector = connector;
        }

        /// <summary>
        /// Registers three user-facing settings and three text settings that store dialog state
        /// between uses; the three state settings are then hidden so users cannot edit them.
        /// Returns true once registration is done.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
        {
            kfi_field_settings.AddBrowseSetting(
                SEARCH_PROFILE,
                "Search Profile",
                "Select the search profile to use when searching for indexes, or leave blank to use the Search Views setting instead.");

            kfi_field_settings.AddBrowseSetting(
                SEARCH_VIEWS,
                "Search Views",
                "Select the views that should be displayed for this field, or leave blank to allow all.");

            kfi_field_settings.AddCheckBoxSetting(
                RETAIN_SEARCH_CRITERIA,
                "Retain Search Criteria", 
                "Check this option to retain the search criteria used on the Search Indexes form when it is re-opened, or uncheck this option to use the search profile default values.");

            // FormPosition, LastSearchViewName and SavedSearches get empty labels because they are
            // only written by ShowBrowseDialog and the search form, never by the user.
            kfi_field_settings.AddTextSetting(
                FORM_POSITION, "", "");

            kfi_field_settings.AddTextSetting(
                LAST_SEARCH_VIEW_NAME, "", "");

            kfi_field_settings.AddTextSetting(
                SAVED_SEARCHES, "", "");

            ((ISettingCollectionBase<ISetting>)kfi_field_settings)[FORM_POSITION].Visible = false;
            ((ISettingCollectionBase<ISetting>)kfi_field_settings)[LAST_SEARCH_VIEW_NAME].Visible = false;
            ((ISettingCollectionBase<ISetting>)kfi_field_settings)[SAVED_SEARCHES].Visible = false;

            // Each browse click in the settings editor goes through OnBrowseSetting, which picks
            // the matching dialog by setting id; the lambda captures this instance's connector.
            kfi_field_settings.SettingBrowsing += (sender, e) => OnBrowseSetting(
                _connector,
                e);

            return true;
        }

        /// <summary>
        /// Copies the field settings into a record. FormPosition keeps the live ISetting object
        /// rather than its value, and the saved searches text is passed through
        /// SavedIndexSearchSerialiser to produce a list.
        /// </summary>
        private static SearchIndexProviderSettings LoadSettings(
            ILogger logger,
            ISettings action_settings)
        {
            var settings = new SearchIndexProviderSettings
            {
                SearchProfile = ((ISettingCollectionBase<ISetting>)action_settings)[SEARCH_PROFILE].Value,
                SearchViews = ((ISettingCollectionBase<ISetting>)action_settings)[SEARCH_VIEWS].Value,
                RetainSearchCriteria = ((ISettingCollectionBase<ISetting>)action_settings)[RETAIN_SEARCH_CRITERIA].Checked,
                FormPosition = ((ISettingCollectionBase<ISetting>)action_settings)[FORM_POSITION], // use the setting object so that it can be directly updated from InputForm when needed
                LastSearchViewName = ((ISettingCollectionBase<ISetting>)action_settings)[LAST_SEARCH_VIEW_NAME].Value,
                SavedSearches = SavedIndexSearchSerialiser.DeserialiseOrNull(logger, ((ISettingCollectionBase<ISetting>)action_settings)[SAVED_SEARCHES].Value)
            };

            return settings;
        }

        /// <summary>
        /// Writes back only the two retained-criteria settings. When RetainSearchCriteria is off,
        /// both are cleared to empty strings, so values stored while the option was on do not
        /// linger.
        /// </summary>
        private static void SaveSettings(
            ILogger logger,
            ISettings action_settings,
            SearchIndexProviderSettings search_index_provider_settings)
        {
            if (search_index_provider_settings.RetainSearchCriteria)
            {
                ((ISettingCollectionBase<ISetting>)action_settings)[LAST_SEARCH_VIEW_NAME].Value = search_index_provider_settings.LastSearchViewName;
                ((ISettingCollectionBase<ISetting>)action_settings)[SAVED_SEARCHES].Value = SavedIndexSearchSerialiser.SerialiseOrNull(logger, search_index_provider_settings.SavedSearches);
            }
            else
            {
                ((ISettingCollectionBase<ISetting>)action_settings)[LAST_SEARCH_VIEW_NAME].Value = "";
                ((ISettingCollectionBase<ISetting>)action_settings)[SAVED_SEARCHES].Value = "";
            }
        }

        /// <summary>
        /// Reports that this field never returns hidden data, so ShowBrowseDialog only fills
        /// display_values.
        /// </summary>
        public ActionResult FieldReturnsHiddenData(
            IContext context,
            ISettings connection_settings,
            ISettings kfi_field_settings,
            out bool returns_hidden_data)
        {
            returns_hidden_data = false;
            return ActionResult.SUCCESS;
        }

        /// <summary>
        /// Marks the field as an index field, matching the index strings that ShowBrowseDialog
        /// produces.
        /// </summary>
        public ActionResult GetKfiFieldType(
            IContext context,
            ISettings connection_settings,
            ISettings kfi_field_settings,
            out KfiFieldTypes field_type)
        {
            field_type = KfiFieldTypes.INDEX_FIELD;
            return ActionResult.SUCCESS;
        }

        /// <summary>
        /// Returns ERROR if no client can be created or an exception occurs, SUCCESS after OK in
        /// the dialog, and NOTHING if the dialog is dismissed any other way. In that last case
        /// display_values and the stored settings are left unchanged.
        /// </summary>
        public ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
        {
            try
            {
                if (!_connector.CreateClient(context, connection_settings, out IEcmClient ecm_client))
                {
                    return ActionResult.ERROR;
                }

                var settings = LoadSettings(
                    context.Logger,
                    kfi_field_settings);
                var current_schema = _connector.LoadDocumentSchemaOrNull(connection_settings);
                // display_values[0] holds the field's current indexes as a single joined string,
                // which is split here so the dialog can preselect them.
                var selected_indexes = Utilities.SplitDocumentIndexesString(display_values[0]);

                // Entries that do not match the index pattern in IsValidIndex are dropped and
                // logged before the dialog opens.
                selected_indexes = RemoveInvalidIndexes(context, selected_indexes);

                SearchFormProfile search_form_profile = null;
                bool profile_is_immutable = false;

                // A non-blank Search Profile takes precedence over Search Views. The profile must
                // exist in the schema, and any missing piece throws into the catch below, which
                // turns it into ERROR.
                if (!string.IsNullOrWhiteSpace(settings.SearchProfile))
                {
                    // Load search profile from schema
                    if (current_schema == null)
                    {
                        throw new Exception("ECM settings file does not exist, or failed to load");
                    }
                    else if (current_schema.SearchFormProfiles == null)
                    {
                        throw new Exception("Unable to load search profile " + settings.SearchProfile + ". No search profiles are configured");
                    }

                    context.Logger.LogInformation("Searching for search form profile: " + settings.SearchProfile);
                    // The name match ignores case under the current culture, so a setting of
                    // "invoices" selects a profile named "Invoices"; if names repeat, the first
                    // match wins.
                    search_form_profile = current_schema.SearchFormProfiles.FirstOrDefault(profile => string.Equals(profile.Name, settings.SearchProfile, StringComparison.CurrentCultureIgnoreCase));

                    if (search_form_profile == null)
                    {
                        throw new Exception("Search profile " + settings.SearchProfile + " does not exist");
                    }

                    // Search profile from schema is immutable, so don't allow user to modify
                    profile_is_immutable = true;
                }
                else
                {
                    context.Logger.LogInformation("Loading search form profile using Search Views string");

                    // No schema is needed on this path; the profile is decoded from the setting
                    // text, and the dialog may modify it because profile_is_immutable is false.
                    search_form_profile = ConvertStringToSearchFormProfile(settings.SearchViews);
                    profile_is_immutable = false;
                }

                // The form is created inside a using block so it is disposed whether the user
                // confirms, cancels or an exception occurs.
                using (var search_indexes_form = new SearchIndexes_Form(ecm_client, context))
                {
                    search_indexes_form.AllowMultiSelect = true;
                    search_indexes_form.DisableViewCombo = false;
                    search_indexes_form.DisableAddNewIndex = false;

                    // Previously stored criteria are fed into the form only when retention is on;
                    // otherwise the form starts from its own defaults.
                    if (settings.RetainSearchCriteria)
                    {
                        search_indexes_form.DefaultViewName = settings.LastSearchViewName;
                        search_indexes_form.SavedSearches = settings.SavedSearches;
                    }

                    // Show the browse dialog
                    if (search_indexes_form.ShowDialog(
                        selected_indexes,
                        search_form_profile,
                        profile_is_immutable,
                        context.OwnerWindowHandle,
                        settings.FormPosition) == DialogResult.OK)
                    {
                        // The selections are joined back into the single-string format that
                        // SplitDocumentIndexesString read earlier.
                        display_values[0] = Utilities.JoinDocumentIndexStrings(search_indexes_form.SelectedIndexes);

                        if (settings.RetainSearchCriteria)
                        {
                            settings.LastSearchViewName = search_indexes_form.DefaultViewName;
                            settings.SavedSearches = search_indexes_form.SavedSearches;
                        }

                        // Saving happens only on OK, after the record has picked up the form's
                        // last view name and saved searches.
                        SaveSettings(
                            context.Logger,
                            kfi_field_settings,
                            settings);

                        return ActionResult.SUCCESS;
                    }
                }

                return ActionResult.NOTHING;
            }
            catch (Exception e)
            {
                // The full exception goes to the log, while the user sees only the message
                // prefixed with the method name.
                context.Logger.LogWarning(e, e.ToString());
                context.LogUserErrorMessage("ShowBrowseDialog Ex: " + e.Message);
                return ActionResult.ERROR;
            }
        }

        /// <summary>
        /// Decodes the current Search Views text into a profile, lets SelectViews_Form edit its
        /// views, and re-encodes them as the new value. Failing to create a client, or closing the
        /// dialog without OK, sets cancel.
        /// </summary>
        private static void OnBrowseSearchViewsSetting(IClientConnector connector, IContext context, ISettings connection_settings, string current_value, ref string new_value, ref bool cancel)
        {
            if (!connector.CreateClient(context, connection_settings, out IEcmClient ecm_client))
            {
                cancel = true;
                return;
            }

            SearchFormProfile search_form_profile;
            ViewSearchSettings[] search_form_views;

            search_form_profile = ConvertStringToSearchFormProfile(current_value);

            search_form_views = search_form_profile.Views;

            using (var search_views = new SelectViews_Form(context, ecm_client))
            {
                context.Logger.LogInformation("Showing SelectViews_Form");
                // The views array is passed by ref, so on OK it holds the user's chosen views,
                // which then replace the profile's views.
                if (search_views.ShowDialog(context.OwnerWindowHandle, ref search_form_views) == DialogResult.OK)
                {
                    search_form_profile.Views = search_form_views;

                    new_value = ConvertSearchFormProfileToString(search_form_profile);
                }
                else
                {
                    cancel = true;
                }
            }
        }

        /// <summary>
        /// Offers the schema's search profile names in a choose-from-list form and returns the
        /// chosen name. The exceptions thrown here for a missing schema or an empty profile list
        /// are caught by OnBrowseSetting, which cancels the browse.
        /// </summary>
        private static void OnBrowseSearchProfileSetting(IClientConnector connector, IContext context, ISettings connection_settings, string current_value, ref string new_value, ref bool cancel)
        {
            if (!connector.CreateClient(context, connection_settings, out IEcmClient ecm_client))
            {
                cancel = true;
                return;
            }

            var ecm_settings = connector.LoadDocumentSchemaOrNull(connection_settings);

            if (ecm_settings == null)
            {
                throw new Exception("ECM settings file does not exist, or failed to load");
            }
            else if (ecm_settings.SearchFormProfiles.Count == 0)
            {
                throw new Exception("No search profiles are configured");
            }

            context.Logger.LogInformation("Getting search form profile names");
            var search_form_profile_names = ecm_settings.SearchFormProfiles.Select(profile => profile.Name).ToList();

            var work = context.GetService<IFormTools>();

            // Any result other than SUCCESS from the list form leaves new_value untouched and
            // cancels the edit.
            if (work.ShowChooseFromListForm("Select Search Profile", "", search_form_profile_names, current_value, out string selected_choice, null, context.OwnerWindowHandle) == ActionResult.SUCCESS)
            {
                new_value = selected_choice;
            }
            else
            {
                cancel = true;
            }
        }

        /// <summary>
        /// Builds a new array, so a null input yields an empty array rather than null.
        /// </summary>
        private static string[] RemoveInvalidIndexes(IContext context, string[] selected_indexes)
        {
            var valid_indexes = new List<string>();

            if (selected_indexes != null)
            {
                foreach (var value in selected_indexes)
                {
                    if (IsValidIndex(value))
                    {
                        valid_indexes.Add(value);
                    }
                    else
                    {
                        context.Logger.LogInformation("Skipping value '" + value + "' - not a valid index");
                    }
                }
            }

            return valid_indexes.ToArray();
        }

        private static bool IsValidIndex(string index_value)
        {
            // The pattern requires the value to end with a space, "-obj$ID", a space, and then one
            // or more word characters, slashes, hyphens or backslashes. For example, "Contract 12
            // -obj$ID AB/7-3" passes. Only the end is anchored, so any text may precede it.
            var regex = new Regex(" \\-obj\\$ID [\\w\\d/\\-\\\\]+$");
            return regex.IsMatch(index_value);
        }

        /// <summary>
        /// Serialises a view as "Name" or "Name|F1,F2", e.g. "Invoices|Number". All fields are
        /// written as a comma list, as read back by ConvertStringToViewSearchSettings.
        /// </summary>
        private static string ConvertViewSearchSettingsToString(ViewSearchSettings view_search_settings)
        {
            var profile_text = view_search_settings.Name;

            if (view_search_settings.Fields?.Any() == true)
            {
                profile_text += "|" + string.Join(",", view_search_settings.Fields.Select(field => field.FieldName));
            }

            return profile_text;
        }

        /// <summary>
        /// Reads the format written by ConvertViewSearchSettingsToString: "Invoices|Number,Date"
        /// gives view Invoices with fields Number and Date. With no "|" the view gets a name only
        /// and Fields is not set, and empty entries between commas are dropped.
        /// </summary>
        private static ViewSearchSettings ConvertStringToViewSearchSettings(string formatted_string)
        {
            var search_settings_array = formatted_string.Split('|');
            var search_settings = new ViewSearchSettings(search_settings_array[0], true, true);
            if (search_settings_array.Length > 1)
            {
                var profile_fields_array = search_settings_array[1].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                search_settings.Fields = new FieldSearchSettingsList(profile_fields_array.Select(x => new FieldSearchSettings(x)));
            }

            return search_settings;
        }

        /// <summary>
        /// Views are separated by "||" with empty entries dropped, so "Invoices|Number||Orders"
        /// decodes to two views. Blank text leaves Views null, and the profile always carries the
        /// fixed name "KFISearchViews".
        /// </summary>
        private static SearchFormProfile ConvertStringToSearchFormProfile(string formatted_string)
        {
            ViewSearchSettings[] search_profiles_array = null;

            if (!string.IsNullOrWhiteSpace(formatted_string))
            {
                search_profiles_array = formatted_string.Split(new[] { "||" }, StringSplitOptions.RemoveEmptyEntries).Select(ConvertStringToViewSearchSettings).ToArray();
            }

            return new SearchFormProfile("KFISearchViews")
            {
                Views = search_profiles_array
            };
        }

        /// <summary>
        /// Inverse of ConvertStringToSearchFormProfile: each view is encoded with
        /// ConvertViewSearchSettingsToString and the results are joined with "||".
        /// </summary>
        private static string ConvertSearchFormProfileToString(SearchFormProfile search_form_profile)
        {
            string[] search_profiles_array = search_form_profile?.Views.Select(ConvertViewSearchSettingsToString).ToArray();

            return string.Join("||", search_profiles_array);
        }

        /// <summary>
        /// Dispatches a setting browse by setting id. Ids other than Search Profile and Search
        /// Views pass through with NewValue and Cancel unchanged.
        /// </summary>
        private static void OnBrowseSetting(
            IClientConnector connector,
            SettingBrowsingEventArgs e
        ) {
            try
            {
                // Event properties cannot be passed by ref, so they are copied to locals for the
                // handlers and written back afterwards.
                var new_value = e.NewValue;
                var cancel = e.Cancel;

                switch (e.CurrentSetting.Id)
                {
                    case SEARCH_PROFILE:
                        OnBrowseSearchProfileSetting(connector, e.Context, e.ConnectionSettings, e.CurrentSetting.Value, ref new_value, ref cancel);
                        break;
                    case SEARCH_VIEWS:
                        OnBrowseSearchViewsSetting(connector, e.Context, e.ConnectionSettings, e.CurrentSetting.Value, ref new_value, ref cancel);
                        break;
                }

                e.NewValue = new_value;
                e.Cancel = cancel;
            }
            catch (Exception ex)
            {
                // Any exception, including those thrown deliberately by
                // OnBrowseSearchProfileSetting, is logged, shown to the user, and cancels the
                // edit.
                e.Context.Logger.LogWarning(ex, ex.ToString());
                e.Context.LogUserErrorMessage("OnBrowseSetting Ex: " + ex.Message);
                e.Cancel = true;
            }
        }
    }

    /// <summary>
    /// Holds the field settings read by LoadSettings. SavedSearches and LastSearchViewName have
    /// setters because ShowBrowseDialog overwrites them with the form's values after OK, before
    /// SaveSettings runs.
    /// </summary>
    internal record SearchIndexProviderSettings
    {
        public string SearchProfile { get; init; }
        public string SearchViews { get; init; }
        public bool RetainSearchCriteria { get; init; }
        public ISetting FormPosition { get; init; }
        public List<SavedIndexSearch> SavedSearches { get; set; }
        public string LastSearchViewName { get; set; }
    }
}
