using System;
using System.Collections.Generic;

using Microsoft.Extensions.Logging;

using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;

using PriraTor.Connectors.VelviNix.Ecm.Common;
using PriraTor.Connectors.VelviNix.Ecm.Library;

namespace PriraTor.Connectors.VelviNix.Ecm.Client.Actions
{
    //
    // RowGroup CodeBlock: ActionUsage
    // RowType: RowGroup
    // Background: #d0dcd4
    // Notes: Show a dialog to allow the user to choose a call site
    // RowGroup Begin: Initialization
    class ChooseCallSiteProvider : IKfiBrowse
    {
        //
        // This class inherits the action type from IKfiBrowse so it acts as a KFI browser type.
        //
        // RowGroup End: 
        
        IClientConnector _connector;

        public ChooseCallSiteProvider(IClientConnector connector)
        {
            _connector = connector;
        }

        //
        // Settings used by the action provider defined by the user in the SettingDefinitions method so the
        // user of the Form Designer can setup the connection to the server.
        //
        public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
        {
            return true;
        }

        // RowGroup Begin: Callbacks

        // CodeBlock: TypeCallback
        public ActionResult FieldReturnsHiddenData (IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
        {
            returns_hidden_data = false;
            return ActionResult.Success;
        }

        public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
        {
            field_type = KfiFieldTypes.Text;
            return ActionResult.Success;
        }
        // RowGroup End: 

        // RowGroup Begin: CodeBlock: ChooseCallSiteDataSelect
        public ActionResult ShowBrowseDialog (IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
        {
            try
            {
                if (!_connector.CreateClient(context, connection_settings, out var client))
                {
                    // CreateClient logs this error, no need to do so again, return fail to cancel the browse
                    return ActionResult.Fail;
                }
                
                context.Logger.LogInformation("Executing BrowseCallSites");

                // A failed or cancelled browse logs its ErrorMessage for the user and returns
                // Cancel, not Fail, so the field value is left as it was.
                var val = Utilities.BrowseCallSites(context, client, "Choose Site", context.OwnerWindowHandle);
                if (val.Success)
                {
                    display_values.Clear();
                    // Only the display value is set; no hidden data is returned, matching
                    // FieldReturnsHiddenData.
                    display_values.Add(val.Value);
                    return ActionResult.Success;
                }

                context.LogUserErrorMessage(val.ErrorMessage);
                return ActionResult.Cancel;
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("ShowBrowseDialog Ex: " + ex.Message); 
                // Any exception is logged for support, reported to the user and returned as Fail.
                return ActionResult.Fail;
            }
        }
        // RowGroup End: 
    }
}
