namespace PriraTor.Connectors.HPRecordsManager.Client.Actions
{
    using System;
    using PriraTor.Connectors.Sdk.Client;
    using PriraTor.Connectors.Sdk.Client.Actions;
    using PriraTor.Connectors.HPRecordsManager.Common;
    using PriraTor.Connectors.HPRecordsManager.Library;
    using Microsoft.Extensions.Logging;

    /// <summary>
    /// Provides lookup/browse features for container fields types, browsing by saved search
    /// </summary>
    internal class KfiContainersByQueryBrowseProvider : KfiBaseBrowseProvider, IKfiBrowse
    {
        private const string ALLOW_MULTI_SELECT_PARAM_ID = "AllowMultiSelect";
        private const string SAVED_SEARCH_PARAM_ID = "SavedSearch";

        public KfiContainersByQueryBrowseProvider(Connector connector) : base(connector) { }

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

            kfi_field_settings.AddBrowseSetting(SAVED_SEARCH_PARAM_ID, "Saved Search", "Specify the name of the saved search to use when browsing containers by query");

            // The handler is added on every call. Defining settings twice on the same object would
            // open the search dialog twice.
            kfi_field_settings.SettingBrowsing += OnBrowseSettings;

            return true;
        }

        /// <summary>
        /// Called to allow the user to select a value for a particular setting.
        /// </summary>
        /// <param name="sender">The sender of the event</param>
        /// <param name="e">An object that contains the event data</param>
        private void OnBrowseSettings(Object sender, SettingBrowsingEventArgs e)
        {
            // A dedicated connection is used for the settings dialog. A failed connect cancels the
            // edit rather than storing a value.
            var result = _connector.GetConnection(e.Context, e.ConnectionSettings, out Connection connection, out var error_message);
            if (!result)
            {
                e.Context.LogUserErrorMessage($"Connect failed - {error_message}");
                e.Cancel = true;
                return;
            }

            try
            {
                // Every browsable setting of this provider opens the saved-search picker, and only
                // the search name is stored.
                IRecordSearchInfo find_search = connection.ClientProxy.BrowseRecordSearches(e.Context.OwnerWindowHandle);
                if (find_search != null)
                {
                    e.NewValue = find_search.Name;
                }
                else
                {
                    // Cancelling the picker cancels the edit, so the previous setting value stays.
                    e.Cancel = true;
                }
            }
            catch (Exception ex)
            {
                e.Context.Logger.LogWarning(ex, ex.ToString());
                e.Context.LogUserErrorMessage($"Show browse dialog exception - {ex.Message}");
                e.Cancel = true;
            }
            finally
            {
                _connector.ReleaseConnection(e.Context, connection);
            }
        }


        protected override ActionResult DoBrowse(IContext context, ISettings kfi_field_settings, Connection connection, string field_value, ref string return_value, ref bool allow_update_prompt, ref string update_prompt_message)
        {
            // Unlike the classification provider, the saved search name is passed as written,
            // without placeholder replacement.
            var search_name = kfi_field_settings[SAVED_SEARCH_PARAM_ID].Value;
            IRecordInfo container = connection.ClientProxy.BrowseContainersByQuery(search_name, context.OwnerWindowHandle);
            if (container == null)
                return ActionResult.Cancelled;

            // As with the other container providers, the container number is returned.
            return_value = container.Number;
            update_prompt_message = "Existing Container Value Detected";
            allow_update_prompt = kfi_field_settings[ALLOW_MULTI_SELECT_PARAM_ID].Checked;

            return ActionResult.Success;
        }
    }
}
