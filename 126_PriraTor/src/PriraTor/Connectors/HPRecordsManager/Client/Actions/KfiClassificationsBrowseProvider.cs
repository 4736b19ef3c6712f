namespace PriraTor.Connectors.HPRecordsManager.Client.Actions
{
    using System;
    using PriraTor.Connectors.Sdk.Client;
    using PriraTor.Connectors.Sdk.Client.Actions;
    using PriraTor.Connectors.HPRecordsManager.Common;
    using PriraTor.Connectors.HPRecordsManager.Library;
    using Microsoft.Extensions.Logging;

    /// <summary>
    /// Provides lookup/browse features for Classification fields types
    /// </summary>
    internal class KfiClassificationsBrowseProvider : KfiBaseBrowseProvider, IKfiBrowse
    {
        /// <summary>
        /// The same key is used to define the setting, to match it in OnBrowseSettings and to read
        /// it in DoBrowse.
        /// </summary>
        private const string RECORD_TYPE_NAME = "RecordTypeName";
        public KfiClassificationsBrowseProvider(Connector connector) : base(connector) { }

        public override bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
        {
            bool result=true;

            kfi_field_settings.AddBrowseSetting(RECORD_TYPE_NAME, "Record Type", "Only allow selection of classification that can be used for record creation of the specified type");

            // Each call to SettingDefinitions subscribes the handler again, so calling it twice on
            // the same settings makes the handler run twice per browse.
            kfi_field_settings.SettingBrowsing += OnBrowseSettings;

            return result;
        }

        /// <summary>
        /// Called to allow the user to select a value for a particular setting.
        /// </summary>
        /// <param name="sender">The sender of the event</param>
        /// <param name="e">An object that contains the event data</param>
        private void OnBrowseSettings(Object sender, SettingBrowsingEventArgs e)
        {
            // The settings dialog opens its own connection, separate from the field browse, and
            // releases it in finally. A failed connect cancels the edit.
            var result = _connector.GetConnection(e.Context, e.ConnectionSettings, out Connection connection, out var error_message);
            if (!result)
            {
                e.Context.LogUserErrorMessage($"Connect failed - {error_message}");
                e.Cancel = true;
                return;
            }

            try
            {
                IRecordsManagerClient client = connection.ClientProxy;
                // Only the record type setting is handled. Browsing any other setting leaves e
                // unchanged without cancelling.
                if (e.CurrentSetting.Id == RECORD_TYPE_NAME)
                {
                    // The choice is limited to document record types, and the stored value is the
                    // type's name.
                    var record_type_setting = client.BrowseRecordTypes(RecordTypeFilters.DocumentTypes, e.Context.OwnerWindowHandle);
                    if (record_type_setting != null)
                    {
                        e.NewValue = record_type_setting.Name;
                    }
                    else
                    {
                        e.Cancel = true;
                    }
                }
            }
            catch (Exception ex)
            {
                e.Context.Logger.LogDebug(ex, ex.ToString());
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
            // Placeholders in the configured record type are resolved at browse time, so the
            // setting may hold placeholders instead of a literal name.
            var server_record_type_name = context.ReplacePlaceholders(kfi_field_settings[RECORD_TYPE_NAME].Value);

            IClassificationInfo classification = connection.ClientProxy.BrowseClassifications(context.OwnerWindowHandle, server_record_type_name);
            if (classification == null)
                return ActionResult.Cancelled;

            // The title is stored, not the number, and this provider never enables the append or
            // overwrite prompt.
            return_value = classification.Title;

            return ActionResult.Success;
        }
    }
}
