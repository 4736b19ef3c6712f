/*
 * Lets a field pick one item from the value list of a chosen vault object type, either as a
 * drop-down filled by GetFieldValues or through a search form in ShowBrowseDialog, depending on
 * the Display As List checkbox. Both paths create a client, parse the stored "ID - Name" object
 * type descriptor, and return item names as display values and item IDs as hidden values at
 * matching indexes. OnSettingBrowsing fills that descriptor from the vault's object types.
 */
using PriraTor.Connectors.CyviRel.Lib;
using PriraTor.Connectors.CyviRel.Text;
using PriraTor.Connectors.CyviRel.Text.Placeholders;
using PriraTor.Connectors.CyviRel.UI.Wpf.SelectPropertyDefinitions;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Extensions;
using Microsoft.Extensions.Logging;
using CyviRel.WebApi.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Connectors.CyviRel.Client.Actions
{
    internal class VaultObjectsSearch : IKfiBrowse
    {
        private const string OBJECT_TYPE = "ObjectType";
        private const string DISPLAY_AS_LIST = "DisplayAsList";
        private const string SEARCH_FORM_POSITION = "SearchFormPosition";
        
        private readonly Connector _connector;

        public VaultObjectsSearch(Connector connector)
        {
            _connector = connector;
            
        }

        public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
        {
            kfi_field_settings.AddBrowseSetting(OBJECT_TYPE, "Selected Object", "Select the vault object from the list", default, default, "0 - Documents");
            // Unchecked by default, so the field is typed as Search unless the user opts into a
            // list.
            kfi_field_settings.AddCheckBoxSetting(DISPLAY_AS_LIST, "Display As List", "Display search results in a drop down list, otherwise display in search form (default)", "true", "false", false);
            // Hidden from the user; the setting object itself is handed to Search_Form.ShowDialog
            // in ShowBrowseDialog.
            kfi_field_settings.AddTextSetting(SEARCH_FORM_POSITION, "Search Form Position", "");
            kfi_field_settings[SEARCH_FORM_POSITION].Visible = false;

            kfi_field_settings.SettingBrowsing += OnSettingBrowsing;
            
            return true;
        }


        private void OnSettingBrowsing(object sender, SettingBrowsingEventArgs e)
        {
            try
            {
               // Only the object type setting is browsed here, and any other id falls through with
               // no change.
               if (e.CurrentSetting.Id == OBJECT_TYPE)
                {
                    // A failed client creation cancels the browse, so the stored descriptor is
                    // kept.
                    if (!_connector.CreateClient(e.Context, e.ConnectionSettings, out var client))
                    {
                        e.Cancel = true;
                        return;
                    }

                    using (client)
                    {
                        var object_descriptor = e.CurrentSetting.Value;
                        // The "ID - NamePlural" text has the same shape that
                        // TrySplitObjectDescriptor parses later.
                        var vault_items = client.GetObjectTypes().Select(list_item => $"{list_item.ID} - {list_item.NamePlural}");

                        if (e.Context.GetService<Sdk.UI.IFormTools>().ShowChooseFromListForm("Vault Objects", "Select an Object", vault_items, object_descriptor, out object_descriptor, owner_handle: e.Context.OwnerWindowHandle) == ActionResult.Success)
                        {
                            e.NewValue = object_descriptor;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors from the vault call or the form are logged, reported to the user and
                // cancel the browse.
                e.Context.Logger.LogWarning(ex, ex.ToString());
                e.Context.LogUserErrorMessage($"Browse setting failed. Error={ex.Message}");
                e.Cancel = true;
            }
        }
       
        public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
        {
            field_type = kfi_field_settings[DISPLAY_AS_LIST].Checked ? KfiFieldTypes.DropDownList : KfiFieldTypes.Search;
            return ActionResult.Success;
        }

        public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
        {
            // Always true, because both value paths put the item ID into hidden_values.
            returns_hidden_data = true;
            return ActionResult.Success;
        }

        public ActionResult GetFieldValues(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
        {
            try
            {
                if (!_connector.CreateClient(context, connection_settings, out ClientWrapper client))
                {
                    return ActionResult.Failure;
                }

                using (client)
                {
                    
                    // The raw setting is parsed without placeholder replacement. A blank or
                    // malformed descriptor is logged, shown to the user and returns Failure before
                    // either list is touched.
                    if(!TryGetObjectIdFromDescriptor(kfi_field_settings[OBJECT_TYPE].Value, out var object_type_id))
                    {
                        context.Logger.LogWarning("A valid object type is required");
                        context.LogUserErrorMessage("A valid object type is required");
                        return ActionResult.Failure;
                    }

                    context.Logger.LogInformation($"Getting object value list: Id={object_type_id}");

                    var value_list_items = client.GetValueListItems(object_type_id, 1000);


                    // The lists are cleared only after the value list loads, so a failed load
                    // keeps the earlier values.
                    display_values.Clear();
                    hidden_values.Clear();

                    // The display and hidden lists grow together, so index i in both refers to the
                    // same item; an item named Acme with ID 7 adds "Acme" and "7".
                    foreach(var item in value_list_items)
                    {
                        display_values.Add(item.Name);
                        hidden_values.Add(item.ID.ToString());
                    }

                    return ActionResult.Success;
                }
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"Get field values failed. Error={ex.Message}");
                return ActionResult.Failure;
            }
        }

        public ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
        {

            try
            {

                if (!_connector.CreateClient(context, connection_settings, out ClientWrapper client))
                {
                    return ActionResult.Failure;
                }

                using (client)
                {
                    // Unlike GetFieldValues, this path also needs the name part, which goes into
                    // the form title: "0 - Documents" gives "Search for Documents".
                    if (!TrySplitObjectDescriptor(kfi_field_settings[OBJECT_TYPE].Value, out int object_type_id, out string object_type_name))
                    {
                        context.Logger.LogWarning("A valid object type is required");
                        context.LogUserErrorMessage("A valid object type is required");
                        return ActionResult.Failure;
                    }

                    context.Logger.LogInformation($"Getting object value list: Id={object_type_id}");

                    using (var frm = new Search_Form())
                    {
                        // Items are loaded inside the form's using block, so the form is disposed
                        // even if loading throws.
                        var item_list = client.GetValueListItems(object_type_id, 1000).ToList();

                        List<Search_Form.ColumnBinding> column_bindings = new List<Search_Form.ColumnBinding>
                        {
                            new Search_Form.ColumnBinding("Name","Name"),
                            new Search_Form.ColumnBinding("ID","ID")
                        };

                        // Only an OK result replaces the lists, each with exactly one entry for
                        // the selected item. Any other result returns Cancel and leaves the
                        // caller's lists as they were.
                        if (frm.ShowDialog(context, kfi_field_settings[SEARCH_FORM_POSITION],"Search for " + object_type_name, column_bindings, item_list, context.OwnerWindowHandle, out ValueListItem selected_item) == System.Windows.Forms.DialogResult.OK)
                        {
                            display_values.Clear();
                            display_values.Add(selected_item.Name);

                            hidden_values.Clear();
                            hidden_values.Add(selected_item.ID.ToString());

                            return ActionResult.Success;
                        }
                        else
                            return ActionResult.Cancel;
                    }
                }
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"Show browse dialog failed. Error={ex.Message}");
                return ActionResult.Failure;
            }
        }

        /// <summary>
        /// Splits on the first " - " only, so names containing the separator stay whole. Every
        /// failing path, including a non-numeric id part, resets the outputs to 0 and an empty name
        /// before returning false.
        /// </summary>
        private static bool TrySplitObjectDescriptor(string object_descriptor, out int object_id, out string object_name)
        {
            var parts = object_descriptor?.Split(new string[] { " - " }, 2, StringSplitOptions.None);

            if (parts != null && parts.Length == 2)
            {
                object_name = parts[1];

                if (int.TryParse(parts[0], out object_id))
                {
                    return true;
                }
            }

            object_id = 0;
            object_name = "";
            return false;
        }

        /// <summary>
        /// Used where only the id is needed; the name output is discarded.
        /// </summary>
        private static bool TryGetObjectIdFromDescriptor(string object_descriptor, out int object_id) => TrySplitObjectDescriptor(object_descriptor, out object_id, out var _);
    }

}
