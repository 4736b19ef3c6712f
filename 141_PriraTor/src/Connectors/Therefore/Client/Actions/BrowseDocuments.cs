/*
 * Lets a user pick a document through a browse dialog and returns its document number as the
 * single display value. ShowBrowseDialog gets a connected client from the shared Connector, asks
 * it for a document selection, and turns the outcome into Success, Cancel or Fail. The other
 * interface members return fixed answers, and hidden_values is never written.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;

namespace PriraTor.Connectors.Therefore.Client.Actions
{
    internal class BrowseDocuments : IKfiBrowse, IActionProvider
    {
        private readonly Connector _connector;

        public BrowseDocuments(Connector connector)
        {
            _connector = connector;
        }

        public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
        {
            return true;
        }

        public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
        {
            returns_hidden_data = false;
            return ActionResult.Success;
        }

        public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
        {
            field_type = KfiFieldTypes.ManualSearchable;
            return ActionResult.Success;
        }

        public ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
        {
            try
            {
                // CreateClient logs its own user error message, so a failed connection ends here
                // with a bare Fail.
                if (!_connector.CreateClient(context, connection_settings, out var client))
                {
                    return ActionResult.Fail;
                }

                var result = client.SelectDocument();
                if (result.Success)
                {
                    // The stream number is only logged; it is dropped from the stored value.
                    var (docNo, streamNo) = result.Value; 
                    context.Logger.LogInformation($"User selected document '{docNo}' (Stream no. '{streamNo}')");
                    // Clearing keeps the list at one entry, so a new pick replaces the old one.
                    display_values.Clear();
                    // Only the document number, as text, is stored, so a document selected as 42
                    // becomes the display value "42".
                    display_values.Add($"{docNo}");
                    return ActionResult.Success;
                }
                else if (result.Cancelled)
                {
                    return ActionResult.Cancel;
                }

                // Neither success nor cancel: the client's error text is shown to the user.
                context.LogUserErrorMessage("ShowBrowseDialog Select Failed: " + result.ErrorMessage);
                return ActionResult.Fail;
            }
            catch (Exception ex)
            {
                // The full trace goes to the log, while the user sees only the exception message.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("ShowBrowseDialog Ex: " + ex.Message);
                return ActionResult.Fail;
            }
        }
    }
}
