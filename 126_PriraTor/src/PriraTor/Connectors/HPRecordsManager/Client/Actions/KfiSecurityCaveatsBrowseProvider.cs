using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.HPRecordsManager.Common;
using PriraTor.Connectors.HPRecordsManager.Library;

namespace PriraTor.Connectors.HPRecordsManager.Client.Actions
{
    /// <summary>
    /// Browse action that lets the operator pick security caveats and returns them joined into one
    /// field value.
    /// </summary>
    internal class KfiSecurityCaveatsBrowseProvider : KfiBaseBrowseProvider
    {
        const string ALLOW_MULTI_SELECT_PARAM_ID = "AllowMultiSelect";

        public KfiSecurityCaveatsBrowseProvider(Connector connector)
            : base(connector)
        {
        }


        public override bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
        {
            // The checkbox is read back in DoBrowse to decide whether an existing value prompt is
            // allowed.
            kfi_field_settings.AddCheckBoxSetting(ALLOW_MULTI_SELECT_PARAM_ID, "Allow Multiple Selections", "Allow multiple selections when browsing containers or records", "True", "False", true, null, null);

            return true;
        }

        protected override ActionResult DoBrowse(IContext context, ISettings kfi_field_settings, Connection connection, string field_value, ref string return_value, ref bool allow_update_prompt, ref string update_prompt_message)
        {
            var caveats = connection.ClientProxy.BrowseSecurityCaveats(context.OwnerWindowHandle);

            // A null result means the dialog was closed without a choice, so the action escapes
            // and the field is left unchanged.
            if (caveats == null)
            {
                return ActionResult.Escape;
            }

            // The selected caveats are joined into one string, so the field holds all of them.
            return_value = CommonFunctions.JoinSecurityCaveats(caveats);

            update_prompt_message = "Existing Security Caveats Detected";
            allow_update_prompt = kfi_field_settings[ALLOW_MULTI_SELECT_PARAM_ID].Checked;

            return ActionResult.OK;
        }
    }
}
