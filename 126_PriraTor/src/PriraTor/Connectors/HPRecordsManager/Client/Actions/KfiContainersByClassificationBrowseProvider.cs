namespace PriraTor.Connectors.HPRecordsManager.Client.Actions
{
    using PriraTor.Connectors.Sdk.Client;
    using PriraTor.Connectors.Sdk.Client.Actions;
    using PriraTor.Connectors.HPRecordsManager.Common;
    using PriraTor.Connectors.HPRecordsManager.Library;

    /// <summary>
    /// Provides lookup/browse features for container fields types, browsing by classification
    /// </summary>
    internal class KfiContainersByClassificationBrowseProvider : KfiBaseBrowseProvider, IKfiBrowse
    {
        /// <summary>
        /// Checked by default. This setting controls only whether an existing value prompts for
        /// append or overwrite.
        /// </summary>
        private const string ALLOW_MULTI_SELECT_PARAM_ID = "AllowMultiSelect";

        public KfiContainersByClassificationBrowseProvider(Connector connector) : base(connector) { }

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
            IRecordInfo container = connection.ClientProxy.BrowseContainersByClassification(context.OwnerWindowHandle);
            // A null container means the user cancelled, so the field keeps its current value.
            if (container == null)
                return ActionResult.Cancelled;

            // The number is stored, matching the other container providers, so mixed appends stay
            // consistent.
            return_value = container.Number;
            update_prompt_message = "Existing Container Value Detected";
            allow_update_prompt = kfi_field_settings[ALLOW_MULTI_SELECT_PARAM_ID].Checked;

            return ActionResult.Success;
        }

    }
}
