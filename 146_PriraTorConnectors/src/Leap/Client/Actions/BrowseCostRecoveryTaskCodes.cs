/*
 * Lets the user pick one or more cost-recovery task codes from a list dialog, with each entry's
 * description shown and its task code id stored as hidden data. ShowBrowseDialog loads the browse
 * settings, gets a REST client from the owning Connector, and fetches the codes synchronously. It
 * sorts the codes by display text, shows them in a choose-from-list form, and maps the chosen
 * indexes back to descriptions and ids. The field is reported as provided on upload, and values
 * reach it only through the dialog.
 */
using System.Linq;

using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Leap.ApiClients;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.UI;

namespace PriraTor.Connectors.Leap.Client.Actions
{
    internal class BrowseCostRecoveryTaskCodes : IKfiBrowse
    {
        /// <summary>
        /// Used only to build a REST client per dialog call; the constructor rejects null, so later
        /// calls can dereference it without checks.
        /// </summary>
        private Connector _connector;

        public BrowseCostRecoveryTaskCodes(Connector connector)
        {
            _connector = connector ?? throw new System.ArgumentNullException(nameof(connector));
        }

        #region IActionProvider Implementation
        /// <summary>
        /// Setting definitions come from the same BrowseSettingsManager that ShowBrowseDialog loads
        /// from, so the keys defined here are the ones read back there.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
        {
            return BrowseSettingsManager.SettingDefinitions(context, kfi_field_settings);
        }
        #endregion

        #region IKfiBrowse Implementation

        /// <summary>
        /// Reporting true means the ids written to hidden_values are kept next to the visible
        /// descriptions.
        /// </summary>
        public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
        {
            returns_hidden_data = true;
            return ActionResult.Success;
        }

        /// <summary>
        /// Values are never listed directly; this throws, and ShowBrowseDialog is the method in
        /// this class that fills the lists.
        /// </summary>
        public ActionResult GetFieldValues(IContext context, ISettings connection_settings, ISettings kfi_field_settings, System.Collections.Generic.List<string> display_values, System.Collections.Generic.List<string> hidden_values)
        {
            throw new System.NotSupportedException();
        }

        public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
        {
            field_type = KfiFieldTypes.ProvidedOnUpload;
            return ActionResult.Success;
        }

        public ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings, ISettings kfi_field_settings, System.Collections.Generic.List<string> display_values, System.Collections.Generic.List<string> hidden_values)
        {
            try
            {
                // Loaded first so AllowMultiSelect is known before the dialog opens; being inside
                // the try, a load failure ends as GeneralException.
                var browse_settings = BrowseSettingsManager.LoadSettings(context, kfi_field_settings);

                // CreateClient has already logged the failure for the user, so only the generic
                // result is returned here.
                if (!_connector.CreateClient(context, connection_settings, out LeapClient rest_client))
                {
                    return ActionExceptionResult.GeneralException;
                }

                // Blocks until the async request finishes because this browse method is
                // synchronous.
                var result = rest_client.TaskcodesCostRecoveryGetAsync().GetAwaiter().GetResult();
                if (!result.Success)
                {
                    // A cancelled request is not reported as an error, but it is still turned into
                    // an ActionResult and returned.
                    if (!result.Cancelled) context.LogUserErrorMessage(result.ErrorMessage);
                    return result.ToActionResult();
                }

                // Each code becomes an id plus "BillingDescription (NameFileAs)" text, sorted by
                // that text; for example, a code with billing description Photocopy and name Smith
                // shows as "Photocopy (Smith)".
                var items = (from x in result.Value
                             select new
                             {
                                 Id = x.TaskCodeId.Value,
                                 Description = $"{x.BillingDescription} ({x.NameFileAs})"
                             }
                             into item
                             orderby item.Description
                             select item).ToArray();

                // Built from the same sorted array, so dialog index i always refers to items[i];
                // reordering either one alone would attach the wrong ids.
                var data = items.Select(item => item.Description).ToArray();

                var result2 = context.GetService<IFormTools>().ShowChooseFromListForm("Choose a Cost Recovery Task Code", "", data, null, browse_settings.AllowMultiSelect, out var selected_indexes, null, context.OwnerWindowHandle);
                if (result2 == ActionResult.Success)
                {
                    // The lists are cleared only after a successful choice, so cancelling the
                    // dialog leaves any previous selection in place.
                    display_values.Clear();
                    hidden_values.Clear();

                    if (browse_settings.AllowMultiSelect)
                    {
                        // The two lists are filled in step, so position n in display_values and
                        // hidden_values describes the same code.
                        foreach (var index in selected_indexes)
                        {
                            var item = items[index];
                            display_values.Add(item.Description);
                            hidden_values.Add(item.Id.ToString());
                        }
                    }
                    else
                    {
                        // In single-select mode only the first selected index is used.
                        var item = items[selected_indexes.First()];
                        display_values.Add(item.Description);
                        hidden_values.Add(item.Id.ToString());
                    }
                }

                // The dialog's own result is returned, so a cancel or failure in the form passes
                // through to the caller.
                return result2;
            }
            catch (System.Exception ex)
            {
                // The full exception goes to the logger, and only its message is shown to the
                // user.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"ShowBrowseDialog Ex: {ex.Message}");
                return ActionExceptionResult.GeneralException;
            }
        }
        #endregion
    }
}
