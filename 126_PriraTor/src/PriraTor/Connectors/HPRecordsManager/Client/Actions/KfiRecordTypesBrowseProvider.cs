using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.HPRecordsManager.Common;
using PriraTor.Connectors.HPRecordsManager.Library;

namespace PriraTor.Connectors.HPRecordsManager.Client.Actions
{
    /// <summary>
    /// Browse action that returns the name of a record type chosen from the document types.
    /// </summary>
    internal class KfiRecordTypesBrowseProvider : KfiBaseBrowseProvider
    {
        public KfiRecordTypesBrowseProvider(Connector connector)
            : base(connector)
        {
        }

        /// <summary>
        /// No extra field settings are needed for this action.
        /// </summary>
        public override bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
        {
            return true;
        }

        protected override ActionResult DoBrowse(IContext context, ISettings kfi_field_settings, Connection connection, string field_value, ref string return_value, ref bool allow_update_prompt, ref string update_prompt_message)
        {
            var recordType = connection.ClientProxy.BrowseRecordTypes(RecordTypeFilters.DocumentTypes, context.OwnerWindowHandle);

            // A null result means the dialog was closed without a choice, so the action escapes
            // and the field is left unchanged.
            if (recordType == null)
            {
                return ActionResult.Escape;
            }

            return_value = recordType.Name;

            return ActionResult.OK;

        }
    }
}
