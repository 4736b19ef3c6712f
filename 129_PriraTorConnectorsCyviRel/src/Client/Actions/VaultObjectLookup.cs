/*
 * Fills a drop-down field with objects found by a vault search, formatting each hit through
 * placeholder templates. SettingDefinitions registers five settings and hooks OnSettingBrowsing,
 * which opens either an object type chooser or a property picker that writes placeholder text back
 * into a setting. At run time GetFieldValues creates a client and turns the settings into a
 * SearchSettings through LoadSearchSettings. It then runs the search, fetches the properties of
 * every hit in one batch and renders a display value and an optional hidden value per hit. Object
 * types travel as "ID - Name" strings, built by BrowseObjectTypes and parsed back by
 * TrySplitObjectDescriptor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.Connectors.CyviRel.Lib;
using PriraTor.Connectors.CyviRel.Lib.Extensions;
using PriraTor.Connectors.CyviRel.Text.Placeholders;
using PriraTor.Connectors.CyviRel.UI.Wpf.SelectPropertyDefinitions;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Extensions;
using Microsoft.Extensions.Logging;
using CyviRel.WebApi.Models;

namespace PriraTor.Connectors.CyviRel.Client.Actions
{
    internal class VaultObjectLookup : IKfiBrowse
    {
        /// <summary>
        /// Setting ids; the same constants key the settings in SettingDefinitions, the switch in
        /// OnSettingBrowsing and the reads in LoadSearchSettings, so changing one changes where the
        /// value is stored and looked up.
        /// </summary>
        private const string OBJECT_TYPE = "ObjectType";
        private const string SEARCH_EXPRESSION = "SearchExpression";
        private const string DISPLAY_VALUE_FORMAT = "DisplayValueFormat";
        private const string HIDDEN_VALUE_FORMAT = "HiddenValueFormat";
        private const string MAX_RESULTS = "MaxResults";

        private readonly Connector _connector;

        public VaultObjectLookup(Connector connector)
        {
            _connector = connector;
        }

        public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
        {
            // The default "0 - Documents" already has the "ID - Name" shape that
            // SplitObjectDescriptorOrNull expects, while a blank value means no object type
            // filter.
            kfi_field_settings.AddBrowseSetting(OBJECT_TYPE, "Object Type", "Select object type to apply as filter to search, or leave blank.",
                                                default, default, "0 - Documents");
            kfi_field_settings.AddBrowseSetting(SEARCH_EXPRESSION, "Search Expression",
                                                "The search expression to execute. Use the browse button to select properties to query. Please note M-Files search does not support groupings conditions and OR operator.",
                                                default, default, "");
            kfi_field_settings.AddBrowseSetting(DISPLAY_VALUE_FORMAT, "Display Value Format",
                                       "Select the properties to return for search results. For example, '{Name}'.",
                                       default, default, string.Empty);
            kfi_field_settings.AddBrowseSetting(HIDDEN_VALUE_FORMAT, "Hidden Value Format",
                                                "Select the properties to return for search results. For example, '{ID}'.",
                                                default, default, string.Empty);
            // Max Results is a plain text setting with no browse button, so OnSettingBrowsing has
            // no case for it.
            kfi_field_settings.AddTextSetting(MAX_RESULTS, "Max Results", "The Maximum number of search results to return.",
                                              default, "50");

            // The browse buttons on the settings above open nothing until this handler is
            // attached.
            kfi_field_settings.SettingBrowsing += OnSettingBrowsing;

            return true;
        }
        
        /// <summary>
        /// Applies the context's placeholder replacement to each text setting before use, then
        /// parses the object type. A malformed object type throws here, and GetFieldValues catches
        /// that and reports it as a failure. MaxResults is read as an integer without placeholder
        /// replacement.
        /// </summary>
        private static SearchSettings LoadSearchSettings(IContext context, ISettings action_settings)
        {
            return new SearchSettings
            {
                ObjectType = SplitObjectDescriptorOrNull(context.ReplacePlaceholders(action_settings[OBJECT_TYPE].Value)),
                SearchExpression = context.ReplacePlaceholders(action_settings[SEARCH_EXPRESSION].Value),
                MaxResults = action_settings[MAX_RESULTS].ValueAsInt32(1000),
                DisplayValueFormat = context.ReplacePlaceholders(action_settings[DISPLAY_VALUE_FORMAT].Value),
                HiddenValueFormat = context.ReplacePlaceholders(action_settings[HIDDEN_VALUE_FORMAT].Value)
            };
        }
      
        private void OnSettingBrowsing(object sender, SettingBrowsingEventArgs e)
        {
            try
            {
                // If no client can be created, the browse is cancelled so the setting keeps its
                // value.
                if (!_connector.CreateClient(e.Context, e.ConnectionSettings, out var client))
                {
                    e.Cancel = true;
                    return;
                }

                // Each browsable setting gets its own picker: the two format settings share one
                // that inserts {Name}-style placeholders, while the search expression gets
                // p<ID>=<search-value> terms.
                switch (e.CurrentSetting.Id)
                {
                    case OBJECT_TYPE:
                        BrowseObjectTypes(client, e);
                        break;

                    case SEARCH_EXPRESSION:
                        BrowsePropertyDefinitions(client, e, FormatSearchExpressionPropertySelections);
                        break;

                    case DISPLAY_VALUE_FORMAT:
                    case HIDDEN_VALUE_FORMAT:
                        BrowsePropertyDefinitions(client, e, FormatDisplayFormatPropertySelections);
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one thrown from the dialogs, is logged with the full
                // exception, shown to the user and turned into a cancelled browse.
                e.Context.Logger.LogWarning(ex, ex.ToString());
                e.Context.LogUserErrorMessage($"Browse setting failed. Error={ex.Message}");
                e.Cancel = true;
            }
        }
        
        /// <summary>
        /// Joins one term per selected property with '&amp;'; for properties with IDs 100 and 21
        /// the result is p100=&lt;search-value&gt;&amp;p21=&lt;search-value&gt;, leaving the user
        /// to fill in the values.
        /// </summary>
        private static string FormatSearchExpressionPropertySelections(IReadOnlyList<PropertyDef> properties) =>
            string.Join("&", properties.Select(p => $"p{p.ID}=<search-value>"));
        
        /// <summary>
        /// The triple braces yield literal braces around each name, so selecting Name and Title
        /// gives {Name}||{Title}.
        /// </summary>
        private static string FormatDisplayFormatPropertySelections(IReadOnlyList<PropertyDef> properties) => 
            string.Join("||", properties.Select(p => $"{{{p.Name}}}"));
    
        private void BrowseObjectTypes(ClientWrapper client, SettingBrowsingEventArgs e)
        {
            var object_descriptor = e.CurrentSetting.Value;
            // Items are formatted as "ID - NamePlural" so that the chosen text can be parsed back
            // by TrySplitObjectDescriptor.
            var vault_items = client.GetObjectTypes().Select(list_item => $"{list_item.ID} - {list_item.NamePlural}");

            // The current value is passed as the preselected item, and the setting changes only
            // when the form returns Success.
            if (e.Context.GetService<Sdk.UI.IFormTools>().ShowChooseFromListForm("Vault Objects", "Select an Object", vault_items, object_descriptor, out object_descriptor, owner_handle: e.Context.OwnerWindowHandle) == ActionResult.Success)
            {
                e.NewValue = object_descriptor;
            }
        }

        private void BrowsePropertyDefinitions(ClientWrapper client, SettingBrowsingEventArgs e,
                                               Func<IReadOnlyList<PropertyDef>, string> format_selections)
        {
            // Property definitions are sorted by name before they reach the picker.
            var presenter = new SelectPropertyDefinitionsPresenter(client.GetPropertyDefinitions().OrderBy(f => f.Name).ToArray());
            var dialog = new SelectPropertyDefinitionsView();

            presenter.AttachView(dialog);

            // ShowDialog returns a nullable bool, so comparing to true treats both false and null
            // as a cancel.
            if (dialog.ShowDialog() == true)
            {
                // Appends the formatted selection to whatever NewValue already holds instead of
                // assigning it.
                e.NewValue += format_selections(presenter.SelectedItems);
            }
        }
    
        public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
        {
            // Results are always offered as a drop-down list, which is why ShowBrowseDialog is not
            // supported.
            field_type = KfiFieldTypes.DropDownList;
            return ActionResult.Success;
        }

        public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
        {
            // Reads the raw setting, before any placeholder replacement.
            returns_hidden_data = !string.IsNullOrEmpty(kfi_field_settings[HIDDEN_VALUE_FORMAT].Value);
            return ActionResult.Success;
        }

        public ActionResult GetFieldValues(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
        {
            try
            {
                // When no client can be created, the caller's lists are left untouched.
                if (!_connector.CreateClient(context, connection_settings, out ClientWrapper client))
                {
                    return ActionResult.Failure;
                }

                // The client is disposed once the values are built or when an exception leaves the
                // block.
                using (client)
                {
                    var settings = LoadSearchSettings(context, kfi_field_settings);
                    // With no object type set, ObjectType is null and a null type is passed to the
                    // search.
                    var results = client.SearchObjects(settings.ObjectType?.ObjectType, settings.SearchExpression, settings.MaxResults).ToArray();
         
                    // The lists are cleared only after the search returns, so a failing search
                    // leaves the caller's previous values in place; with zero hits both end up
                    // empty and the call still succeeds.
                    display_values.Clear();
                    hidden_values.Clear();

                    if (results.Any())
                    {
                        // Property definitions and the properties of all hits are fetched once for
                        // the whole result set rather than once per hit.
                        var property_definitions = client.GetPropertyDefinitions().ToArray();
                        var results_objver = results.Select(x => x.ObjVer).ToArray();
                        var results_properties = client.GetPropertiesOfObjects(results_objver);

                        for (var i = 0; i < results.Length; i++)
                        {
                            var result = results[i];
                            // results_properties is read by the same index as results, so the
                            // batch call must return property sets in the order of the ObjVer
                            // array.
                            var properties = results_properties[i];
                            // Each hit gets its own replacer, combining a metadata handler over
                            // its property values with a version handler over the hit itself, so
                            // placeholders in the formats resolve against that one object.
                            var placeholder_replacer = new PlaceholderReplacer(context.Logger, new ObjectMetadataPlaceholderHandler(context.Logger, property_definitions, properties), new ObjectVersionPlaceholderHandler(context.Logger, result));
                            var display_value = placeholder_replacer.Replace(settings.DisplayValueFormat);

                            display_values.Add(display_value);

                            // Tests the placeholder-replaced format; when it is empty,
                            // hidden_values stays empty while display_values still gets one entry
                            // per hit.
                            if (!string.IsNullOrEmpty(settings.HiddenValueFormat))
                            {
                                var hidden_value = placeholder_replacer.Replace(settings.HiddenValueFormat);
                                hidden_values.Add(hidden_value);
                            }
                        }
                    }

                    return ActionResult.Success;
                }
            }
            catch(Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"Get field values failed. Error={ex.Message}");
                return ActionResult.Failure;
            }
        }

        /// <summary>
        /// Throws on every call, since this field only works as a drop-down list.
        /// </summary>
        public ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values) => throw new NotSupportedException();

        /// <summary>
        /// Empty or null means no object type filter and returns null. Anything non-empty must
        /// parse: "0 - Documents" gives (0, "Documents"), while "Documents" throws.
        /// </summary>
        private static (int ObjectType, string Name)? SplitObjectDescriptorOrNull(string object_descriptor)
        {
            if (string.IsNullOrEmpty(object_descriptor))
            {
                return null;
            }

            var result = TrySplitObjectDescriptor(object_descriptor);

            if (result == null)
            {
                throw new Exception($"'{object_descriptor}' is not a valid object type");
            }

            return result.Value;
        }

        private static (int ObjectType, string Name)? TrySplitObjectDescriptor(string object_descriptor)
        {
            // Splits on the first " - " only, so "12 - Client - Archive" gives id 12 and name
            // "Client - Archive". The leading part must parse as an int, otherwise null is
            // returned.
            var parts = object_descriptor?.Split([" - "], 2, StringSplitOptions.None);

            if (parts != null && parts.Length == 2)
            {
                var value = parts[1];

                if (int.TryParse(parts[0], out var id))
                {
                    return (id, value);
                }
            }

            return null;
        }
    }
}
