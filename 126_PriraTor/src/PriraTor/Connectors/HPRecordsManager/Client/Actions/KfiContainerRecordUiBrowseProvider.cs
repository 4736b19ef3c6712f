namespace PriraTor.Connectors.HPRecordsManager.Client.Actions
{
    using PriraTor.Connectors.Sdk.Client;
    using PriraTor.Connectors.Sdk.Client.Actions;
    using PriraTor.Connectors.HPRecordsManager.Common;
    using PriraTor.Connectors.HPRecordsManager.Library;

    /// <summary>
    /// Provides lookup/browse features for container or record fields types
    /// </summary>
    internal class KfiContainerRecordUiBrowseProvider : KfiBaseBrowseProvider, IKfiBrowse
    {
        /// <summary>
        /// With this checkbox on, which is the default, an existing value triggers the append or
        /// overwrite prompt instead of being replaced.
        /// </summary>
        private const string ALLOW_MULTI_SELECT_PARAM_ID = "AllowMultiSelect";

        public KfiContainerRecordUiBrowseProvider(Connector connector) : base(connector) { }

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

            return true;
        }

        protected override ActionResult DoBrowse(IContext context, ISettings kfi_field_settings, Connection connection, string field_value, ref string return_value, ref bool allow_update_prompt, ref string update_prompt_message)
        {
            ClientResult<RecordInfo> result = connection.ClientProxy.BrowseContainerRecordUI(context.OwnerWindowHandle);
            // This browse reports failures through a result instead of null. The connection is
            // disposed only when ShouldCloseOnException decides the error warrants it.
            if (!result.IsSuccess)
            {
                context.LogUserErrorMessage(result.Error.Message);

                if (connection.ShouldCloseOnException(context.Logger, result.Error))
                    connection.Dispose();

                return ActionResult.ExceptionOccurred;
            }

            // A successful result with no value means the user closed the dialog, which is
            // reported as Cancelled, not as an error.
            if (result.Value == null)
                return ActionResult.Cancelled;

            // The record number becomes the field value.
            return_value = result.Value.Number;
            update_prompt_message = "Existing Record Value Detected";
            allow_update_prompt = kfi_field_settings[ALLOW_MULTI_SELECT_PARAM_ID].Checked;


            return ActionResult.Success;
        }

    }
}
