/*
 * Lets a user pick a category through a browse dialog and returns the choice as a single display
 * value. ShowBrowseDialog gets a connected client from the shared Connector, asks it for a
 * category selection, and turns the outcome into Success, Cancel or Fail. The other interface
 * members return fixed answers. hidden_values is never written, which matches
 * FieldReturnsHiddenData reporting false.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Therefore.Common;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;

namespace PriraTor.Connectors.Therefore.Client.Actions
{
    internal class BrowseCategories : IKfiBrowse, IActionProvider
    {
        private readonly Connector _connector;

        public BrowseCategories(Connector connector)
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
                // On failure CreateClient has already logged a user error message, so this branch
                // returns Fail without adding its own.
                if (!_connector.CreateClient(context, connection_settings, out var client))
                {
                    return ActionResult.Fail;
                }

                var result = client.SelectCategory();
                if (result.Success)
                {
                    var (name, id) = result.Value;
                    context.Logger.LogInformation($"User selected category '{name}'");
                    // Clearing first leaves exactly one entry, so a later pick replaces any
                    // earlier one rather than adding to it.
                    display_values.Clear();
                    // Name and id go into one string built by ObjectReferenceUtil, not into the
                    // two lists separately.
                    display_values.Add(ObjectReferenceUtil.Create(name, id));
                    return ActionResult.Success;
                }
                else if (result.Cancelled)
                {
                    return ActionResult.Cancel;
                }

                // Reached only when the selection neither succeeded nor was cancelled.
                context.LogUserErrorMessage("ShowBrowseDialog Select Failed: " + result.ErrorMessage);
                return ActionResult.Fail;
            }
            catch (Exception ex)
            {
                // The full exception goes to the log, while the user sees only its message.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("ShowBrowseDialog Ex: " + ex.Message);
                return ActionResult.Fail;
            }
        }
    }
}
