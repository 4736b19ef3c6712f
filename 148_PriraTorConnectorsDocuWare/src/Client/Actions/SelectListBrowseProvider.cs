/*
 * Supplies a select-list browse field backed by a DocuWare file cabinet. The user picks a cabinet,
 * then one of its dialogs, then one of that dialog's visible fields, and finally a value from that
 * field's select list. SettingDefinitions registers the settings and hooks OnBrowseSetting, which
 * fills each of the first three settings from the server in turn and refuses a step whose earlier
 * settings are still empty. ShowBrowseDialog later reads the chosen settings and shows the select
 * list itself. Both open a fresh client per call and turn cancellation and errors into results
 * instead of letting them escape.
 */
using DocuWare.Platform.ServerClient;
using PriraTor.Connectors.DocuWare.Library;
using PriraTor.Connectors.DocuWare.Library.Exceptions;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Connectors.DocuWare.Client.Actions
{
    internal class SelectListBrowseProvider : IKfiBrowse
    {

        /// <summary>
        /// Setting ids shared by the definitions, the browse handler and the lookup map in
        /// ShowBrowseDialog, so they must match across all three.
        /// </summary>
        private const string FILE_CABINET = "FileCabinet";
        private const string FILE_CABINET_DIALOG = "FileCabinetDialog";
        private const string FILE_CABINET_FIELD = "FileCabinetField";
        private const string RECENT_ITEMS_ONLY = "RecentItemsOnly";
        private const string FORM_POSITION = "FormPosition";

        private readonly Connector _connector;

        public SelectListBrowseProvider(Connector connector)
        {
            _connector = connector;
        }

        public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
        {
            kfi_field_settings.AddBrowseSetting(FILE_CABINET, "File Cabinet", "Select the File Cabinet containing the Field for the required Select List.", default(ConnectorBrowseButtons));
            kfi_field_settings.AddBrowseSetting(FILE_CABINET_DIALOG, "File Cabinet Dialog", "Select the File Cabinet Dialog to be used for retrieving the required Select List.", default(ConnectorBrowseButtons));
            kfi_field_settings.AddBrowseSetting(FILE_CABINET_FIELD, "File Cabinet Field", "Select the File Cabinet Field to be used for retrieving the required Select List.", default(ConnectorBrowseButtons));
            kfi_field_settings.AddCheckBoxSetting(RECENT_ITEMS_ONLY, "Recent Items Only", "Restrict select list to recent items only");
            kfi_field_settings.AddTextSetting(FORM_POSITION, "Form Position", "");

            // The setting is still defined and stored, only hidden from the user.
            kfi_field_settings[FORM_POSITION].Visible = false;

            // Browse buttons on the settings above raise this event, and OnBrowseSetting decides
            // which of them can actually be browsed.
            kfi_field_settings.SettingBrowsing += OnBrowseSetting;

            return true;
        }

        public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
        {
            // No hidden values are produced, which matches ShowBrowseDialog writing only to
            // display_values.
            returns_hidden_data = false;
            return ActionResult.Success;
        }

        public ActionResult GetFieldValues(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
        {
            throw new NotSupportedException();
        }

        public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
        {
            field_type = KfiFieldTypes.Select;
            return ActionResult.Success;
        }

        public ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
        {
            try
            {
                using var client = _connector.CreateClient(context, connection_settings);

                string file_cabinet = "";
                string file_cabinet_dialog = "";
                string file_cabinet_field = "";
                bool recent_items_only = false;
                ISetting? form_position = null;

                // Maps each known setting id to a setter for a local, so one pass over the
                // settings works in any order. Ids not in the map are ignored, and absent ones
                // keep their defaults: empty strings and unchecked.
                var kfi_settings_map = new Dictionary<string, Action<ISetting>>
                {
                    { FILE_CABINET, (val) => file_cabinet = val.Value },
                    { FILE_CABINET_DIALOG, (val) => file_cabinet_dialog = val.Value },
                    { FILE_CABINET_FIELD, (val) => file_cabinet_field = val.Value },
                    { RECENT_ITEMS_ONLY, (val) => recent_items_only = val.Checked },
                    { FORM_POSITION, (val) => form_position = val },
                };

                foreach (var setting in kfi_field_settings)
                {
                    if (kfi_settings_map.TryGetValue(setting.Id, out var set_fn))
                    {
                        context.Logger.LogDebug($"KFI Browse Setting '{setting.Id}' = '{setting.Value}'");
                        set_fn(setting);
                    }
                }

                // The three names and the checkbox decide which list the server returns; empty
                // names are passed on unchanged.
                var db_field_values = client.GetFileCabinetDialogFieldSelectList(file_cabinet, file_cabinet_dialog, file_cabinet_field, recent_items_only);

                // Short-circuiting shows the form only for a non-null list, and the first item is
                // offered as the default choice.
                if (db_field_values != null
                    && context.GetService<Sdk.UI.IFormTools>().ShowChooseFromListForm("Choose item from select list", "", db_field_values, db_field_values.FirstOrDefault(), out var selected, ownerWindowHandle: context.OwnerWindowHandle) == ActionResult.Success)
                {
                    // Clearing first leaves exactly one display value, the chosen item.
                    display_values.Clear();
                    display_values.Add(selected);

                    return ActionResult.Success;
                }
                else
                {
                    // Reached both when the server returns no list and when the user leaves the
                    // form without choosing.
                    return ActionResult.Abort;
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation counts as an abort, not an error, and is not logged.
                return ActionResult.Abort;
            }
            catch (RestClientException ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage(ex.Message);
                // Server errors show their own message to the user, while other exceptions below
                // get a method-name prefix.
                return ActionResult.Error;
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("ShowBrowseDialog Ex: " + ex.Message);
                return ActionResult.Error;
            }
        }

        private void OnBrowseSetting(object sender, SettingBrowsingEventArgs e)
        {
            try
            {
                using var client = _connector.CreateClient(e.Context, e.ConnectionSettings);

                var form_position = e.ActionSettings[FORM_POSITION];

                List<string> list_items = null;
                // These local helpers close over the event, so each lookup reads e.ActionSettings
                // at the moment it runs.
                string ValueOf(string key) => e.ActionSettings[key].Value;

                // Checks prerequisites in order and stops at the first empty one, naming only that
                // setting. For example, browsing the field with no cabinet chosen reports "No File
                // Cabinet is selected." before the caller adds its own message.
                bool AllPreReqsSet(string[] pre_reqs)
                {
                    foreach (var item in pre_reqs)
                    {
                        var setting = e.ActionSettings[item];
                        if (string.IsNullOrEmpty(setting.Value))
                        {
                            e.Context.LogUserErrorMessage("No " + setting.DisplayName + " is selected.");
                            return false;
                        }
                    }
                    return true;
                }

                // One entry per browsable setting. Each entry fills list_items and returns true,
                // or logs why it can't and returns false, and each later step needs all earlier
                // choices.
                var actions = new Dictionary<string, Func<bool>>()
                {
                   { FILE_CABINET,
                     () =>
                     {
                         list_items = client.GetFileCabinetNames();
                         return true;
                     }
                   },
                    { FILE_CABINET_DIALOG,
                     () =>
                     {
                         if (!AllPreReqsSet(new[] { FILE_CABINET }))
                         {
                             e.Context.LogUserErrorMessage("Unable to display list.");
                             return false;
                         }

                         list_items = client.GetFileCabinetDialogNames(ValueOf(FILE_CABINET));
                         return true;
                     }
                   },
                    { FILE_CABINET_FIELD,
                     () =>
                     {
                         if (!AllPreReqsSet(new[] { FILE_CABINET, FILE_CABINET_DIALOG }))
                         {
                             e.Context.LogUserErrorMessage("Unable to display list.");
                             return false;
                         }

                         var success = client.GetFileCabinetDialogVisibleFields(ValueOf(FILE_CABINET), ValueOf(FILE_CABINET_DIALOG), out var field_list);
                         if (success)
                         {
                             // Database names are offered rather than display labels, and the
                             // chosen one is what ShowBrowseDialog later passes to the select-list
                             // query.
                             list_items = field_list.Select(x => x.DatabaseName).ToList();
                             return true;
                         }
                         else
                         {
                             e.Context.LogUserErrorMessage("Unable to display Field list! Get dialog fields failed");
                             return false;
                         }
                     }
                   },
                };

                if (actions.TryGetValue(e.CurrentSetting.Id, out var action))
                {
                    // If the action fails, the && skips the form, so a null list_items is never
                    // used. If the user closes the form without choosing, NewValue stays unset and
                    // the event is not cancelled.
                    if (action()
                        && e.Context.GetService<Sdk.UI.IFormTools>().ShowChooseFromListForm("Choose item from select list", "", list_items, list_items.FirstOrDefault(), out var selected, ownerWindowHandle: e.Context.OwnerWindowHandle) == ActionResult.Success)
                    {
                        e.NewValue = selected;
                    }
                }
                else
                {
                    // Only the three cabinet settings are browsable; any other id, such as the
                    // checkbox or form position, cancels the browse.
                    e.Cancel = true;
                }

            }
            catch (OperationCanceledException)
            {
                // Every exception path sets Cancel, unlike a failed action above, which leaves it
                // unset.
                e.Cancel = true;
            }
            catch (RestClientException ex)
            {
                e.Context.Logger.LogWarning(ex, ex.ToString());
                e.Context.LogUserErrorMessage(ex.Message);
                e.Cancel = true;
            }
            catch (Exception ex)
            {
                e.Context.Logger.LogWarning(ex, ex.ToString());
                e.Context.LogUserErrorMessage("OnBrowseSetting Ex: " + ex.Message);
                e.Cancel = true;
            }

        }

    }

}
