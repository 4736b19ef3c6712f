using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.HPRecordsManager.Common;
using PriraTor.Connectors.HPRecordsManager.Library;

namespace PriraTor.Connectors.HPRecordsManager.Client.Actions
{
    /// <summary>
    /// Browse action that returns the name of the retention schedule the operator picks.
    /// </summary>
    internal class KfiRetentionSchedulesBrowseProvider : KfiBaseBrowseProvider
    {
        public KfiRetentionSchedulesBrowseProvider(Connector connector)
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
            var schedule = connection.ClientProxy.BrowseRetentionSchedules(context.OwnerWindowHandle);

            // A null result means the dialog was closed without a choice, so the action escapes
            // and the field is left unchanged.
            if (schedule == null)
            {
                return ActionResult.Escape;
            }

            return_value = schedule.Name;

            return ActionResult.OK;

        }
    }
}
