using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.HPRecordsManager.Common;
using PriraTor.Connectors.HPRecordsManager.Forms;
using PriraTor.Connectors.HPRecordsManager.Library;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.HPRecordsManager.Client.Actions
{
    /// <summary>
    /// Browse action that lets the operator pick a record from the results of a named saved search
    /// and returns the record number.
    /// </summary>
    internal class KfiRecordsByQueryBrowseProvider : KfiBaseBrowseProvider
    {
        const string ALLOW_MULTI_SELECT_PARAM_ID = "AllowMultiSelect";
        const string SAVED_SEARCH_PARAM_ID = "SavedSearch";

        public KfiRecordsByQueryBrowseProvider(Connector connector)
            : base(connector)
        {
        }


        /// <summary>
        /// Registers the multi-select checkbox and the saved search browse setting, and hooks the
        /// settings browse event so the saved search can be chosen from a dialog.
        /// </summary>
        public override bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
        {
            kfi_field_settings.AddCheckBoxSetting(ALLOW_MULTI_SELECT_PARAM_ID, "Allow Multiple Selections", "Allow multiple selections when browsing containers or records", "True", "False", true, null, null);
            kfi_field_settings.AddBrowseSetting(SAVED_SEARCH_PARAM_ID, "Saved Search", "Specify the name of the saved search to use when browsing containers by query");

            kfi_field_settings.SettingBrowsing += OnBrowseSettings;

            return true;
        }

        void OnBrowseSettings(object sender, SettingBrowsingEventArgs e)
        {
            // If no connection is made the browse is cancelled, so the setting keeps its old
            // value.
            if (!_connector.GetConnection(e.Context, e.ConnectionSettings, out var connection, out string recordsManagerName))
            {
                e.Context.LogUserErrorMessage($"Connect failed - {recordsManagerName}");
                e.Cancel = true;
                return;
            }

            try
            {
                var client = connection.ClientProxy;

                // The inner finally returns focus to the owner window even when the dialog throws,
                // before the outer catch logs the error.
                try
                {
                    var record = client.BrowseRecordSearches(e.Context.OwnerWindowHandle);

                    if (record != null)
                    {
                        e.NewValue = record.Name;
                    }
                    else
                    {
                        // A null result means the dialog was dismissed, so cancelling leaves the
                        // setting unchanged.
                        e.Cancel = true;
                    }
                }
                finally
                {
                    ForegroundWindowSetter.Set(e.Context.OwnerWindowHandle);
                }
            }
            catch (Exception exception)
            {
                e.Context.Logger.LogWarning(exception, $"{exception}");
                e.Context.LogUserErrorMessage($"Show browse dialog exception - {exception.Message}");
                e.Cancel = true;
            }
            finally
            {
                // The connection is released on every path after a successful connect, including
                // errors and cancels.
                _connector.ReleaseConnection(e.Context, connection);
            }
        }

        protected override ActionResult DoBrowse(IContext context, ISettings kfi_field_settings, Connection connection, string field_value, ref string return_value, ref bool allow_update_prompt, ref string update_prompt_message)
        {
            // The saved search name is passed as stored in the setting.
            string searchName = kfi_field_settings[SAVED_SEARCH_PARAM_ID].Value;

            var record = connection.ClientProxy.BrowseRecordsByQuery(searchName, context.OwnerWindowHandle);

            // A null record means the operator closed the dialog without choosing, so the field is
            // left as is.
            if (record == null)
            {
                return ActionResult.Escape;
            }

            return_value = record.Number;

            update_prompt_message = "Existing Record Value Detected";
            // The multi-select checkbox decides whether the operator is prompted about an existing
            // value.
            allow_update_prompt = kfi_field_settings[ALLOW_MULTI_SELECT_PARAM_ID].Checked;

            return ActionResult.OK;

        }
    }
}
