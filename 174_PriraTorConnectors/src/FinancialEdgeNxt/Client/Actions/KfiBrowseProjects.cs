/*
 * Builds a project lookup field from General Ledger projects. Settings choose between a fixed
 * drop-down and free edit, and hold two templates with {Property} placeholders; browsing either
 * template offers ProjectSummary property names. GetFieldValues loads every project once into the
 * client session's cache, fills each template per project, sorts by display text and fills two
 * parallel lists. ShowBrowseDialog runs a paged search form instead and fills the templates only
 * for the chosen project. The settings browse handler, GetFieldValues and ShowBrowseDialog catch
 * exceptions, log them and report an ActionResult or a cancelled browse.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using Microsoft.Extensions.Logging;

using PriraTor.Connectors.FinancialEdgeNxt.Forms;
using PriraTor.Connectors.FinancialEdgeNxt.SkyApi;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.Shared.Core;
using PriraTor.Connectors.Shared.Core.Cache;
using PriraTor.Connectors.Shared.Core.Collections;

using Blackbaud.SkyApi.GeneralLedger;

namespace PriraTor.Connectors.FinancialEdgeNxt.Client.Actions
{
    /// <summary>
    /// Field action whose display and hidden values are both produced from the same project through
    /// two separate format templates.
    /// </summary>
    class KfiBrowseProjects : IKfiBrowse
    {
        /// <summary>
        /// Setting ids shared by SettingDefinitions, which creates the settings, and every method
        /// that reads them back from kfi_field_settings.
        /// </summary>
        const string DISPLAY_AS_LIST = "DisplayAsList";
        const string DISPLAY_VALUE_FORMAT = "DisplayValueFormat";
        const string HIDDEN_VALUE_FORMAT = "HiddenValueFormat";

        private readonly Connector _connector;


        public KfiBrowseProjects(Connector connector)
        {
            _connector = connector;
        }

        public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
        {
            kfi_field_settings.AddCheckBoxSetting(DISPLAY_AS_LIST, "Display As List", "Display as drop down list", "true", "false", false);
            kfi_field_settings.AddBrowseSetting(DISPLAY_VALUE_FORMAT, "Display Value Format", "Specify the format to use for the display value returned from the selected item (ie. \"{VendorName}\")", ConnectorBrowseButtons.None, ConnectorEditModes.None);
            kfi_field_settings.AddBrowseSetting(HIDDEN_VALUE_FORMAT, "Hidden Value Format", "Specify the format to use for the output value returned from the selected item (ie. \"{VendorId}\")", ConnectorBrowseButtons.None, ConnectorEditModes.None);

            // The handler is attached to the settings object passed in, so format browsing works
            // only after this method has run on it.
            kfi_field_settings.SettingBrowsing += OnBrowseKfiFieldSetting;
            return true;
        }

        void OnBrowseKfiFieldSetting(object sender, SettingBrowsingEventArgs e)
        {
            try
            {
                var setting_id = e.CurrentSetting.Id;
                // Settings other than the two format templates fall through with the event args
                // left as they are.
                if (setting_id == DISPLAY_VALUE_FORMAT ||
                    setting_id == HIDDEN_VALUE_FORMAT)
                {
                    // Browse for project object members
                    e.Context.Logger.LogInformation("Getting ProjectSummary member names");
                    // Candidate placeholders are the public property names of ProjectSummary in
                    // alphabetical order; nested paths such as "A/B" are not offered here but can
                    // be typed by hand.
                    var member_names = typeof(ProjectSummary).GetProperties()
                                           .Select(member => member.Name)
                                           .OrderBy(name => name);
                    IEnumerable<string> chosen_names;
                    if (e.Context.GetService<IFormTools>().ShowChooseFromListForm("Project Summary Properties", "Select a Property",
                                                                                  member_names, chosen_names: null, multiple_select: true, out chosen_names,
                                                                                  owner: e.Context.OwnerWindowHandle) == ActionResult.OK)
                    {
                        // Add the names to current value, wrapped in brackets
                        var member_name_placeholders = chosen_names.Select(name => $"{{{name}}}");
                        // The chosen names are appended straight after the existing text, e.g.
                        // choosing Id and Name adds "{Id}||{Name}".
                        e.NewValue += String.Join("||", member_name_placeholders);
                    }
                    else
                    {
                        // Closing the chooser without OK marks the browse as cancelled.
                        e.Cancel = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a missing form service, is logged, shown to the user and
                // treated as a cancelled browse.
                e.Context.Logger.LogWarning(ex, ex.ToString());
                e.Context.LogUserErrorMessage("OnBrowseKfiFieldSetting Ex: " + ex.Message);
                e.Cancel = true;
            }
        }

        public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
        {
            // Hidden data is reported whenever the hidden template is non-empty, even if it
            // contains no placeholders.
            returns_hidden_data = !String.IsNullOrEmpty(kfi_field_settings[HIDDEN_VALUE_FORMAT].Value);

            return ActionResult.OK;
        }

        public ActionResult GetFieldValues(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
        {
            try
            {
                context.Logger.LogInformation("Getting projects list");
                var projects = GetProjectsListCached(context, connection_settings);

                // Null templates are accepted here and become empty strings during formatting.
                var lookup_items = GetLookupItemsFromCollection(context, projects, kfi_field_settings[DISPLAY_VALUE_FORMAT].Value, kfi_field_settings[HIDDEN_VALUE_FORMAT].Value);

                PopulateFieldValuesWithLookupItems(display_values, hidden_values, lookup_items);

                return ActionResult.OK;
            }
            catch (Blackbaud.SkyApi.HttpClientException ex) when (ex.StatusCode == 401)
            {
                // Invalid Token
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("GetFieldValues Ex: " + ex.Message);
                return ActionResult.AuthenticationFailed;
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("GetFieldValues Ex: " + ex.Message);
                return ActionResult.Error;
            }
        }

        static void PopulateFieldValuesWithLookupItems(List<string> display_values, List<string> hidden_values, IEnumerable<LookupItem> lookup_items)
        {
            // Sort the items before adding them to the value lists so that users can determine item
            // index by examining the values themselves. Use a NaturalComparer so that numbers sort
            // naturally (as in Explorer).
            lookup_items = lookup_items.OrderBy(i => i.DisplayValue, new NaturalComparer());

            display_values.Clear();
            display_values.AddRange(lookup_items.Select(item => item.DisplayValue));
            hidden_values.Clear();
            hidden_values.AddRange(lookup_items.Select(item => item.HiddenValue));
        }

        /// <summary>
        /// The full list is stored under the "Projects" key of the client session cache, so only
        /// the first call on a session pages through the API and later calls read the cached copy.
        /// </summary>
        IEnumerable<ProjectSummary> GetProjectsListCached(IContext context, ISettings connection_settings)
        {
            try
            {
                using var client = _connector.CreateGeneralLedgerClient(context, connection_settings);
                var session = client.Session;
                if (!session.Cache.Contains("Projects"))
                {
                    // Create a cache item and add it to the cache
                    var items = new MemoryCache<ProjectSummary>();
                    // CollectionUtil.GetAll drives the paging by calling the delegate with offset
                    // and limit; each page is turned into a PageResult carrying the total count
                    // and that page's items.
                    items.Items = CollectionUtil.GetAll<ProjectSummary>((offset, limit) =>
                    {
                        var results = client.SearchProjectsAsync(offset, limit).GetAwaiter().GetResult();
                        return new PageResult<ProjectSummary>(results.Count, results.Value);
                    }).ToList();
                    client.Session.Cache.Add("Projects", items);
                }

                return client.Session.Cache.GetItems<ProjectSummary>("Projects");
            }
            catch (AggregateException aggEx)
            {
                // Rethrow any single wrapped exception otherwise the original logic that checks
                // for a specific exception type does not pick up the event type and we end up back 
                // where we started from!
                throw aggEx.Flatten().InnerExceptions.First();
            }
        }

        /// <summary>
        /// Searches are not cached; each call pages the API with the filter text until max_results
        /// items have been gathered or the results run out.
        /// </summary>
        IEnumerable<ProjectSummary> SearchProjects(IContext context, ISettings connection_settings, string search_text, int max_results)
        {
            using var client = _connector.CreateGeneralLedgerClient(context, connection_settings);
            return CollectionUtil.GetAll(
                (offset, limit) =>
                {
                    var results = client.SearchProjectsAsync(offset: offset, limit: limit, search_text: search_text).GetAwaiter().GetResult();
                    return new PageResult<ProjectSummary>(results.Count, results.Value);
                },
                max_results);
        }

        static IEnumerable<LookupItem> GetLookupItemsFromCollection<T>(IContext context, IEnumerable<T> collection, string display_value_format, string hidden_value_format)
        {
            // A null collection yields an empty sequence, so callers end up with cleared, empty
            // lists.
            return collection?.Select(item => new LookupItem()
            {
                DisplayValue = ReplaceValueFormatPlaceholders(context, display_value_format, item),
                HiddenValue = ReplaceValueFormatPlaceholders(context, hidden_value_format, item)
            }) ?? Array.Empty<LookupItem>();
        }

        /// <summary>
        /// Each {Name} in the template is replaced by that property's value, e.g. "{Name} ({Id})"
        /// with Name "Alpha" and Id 7 gives "Alpha (7)"; text outside braces is kept as written.
        /// </summary>
        static string ReplaceValueFormatPlaceholders(IContext context, string? value_format, object query_object)
        {
            value_format = value_format ?? "";
            MatchEvaluator evaluator = match =>
            {
                // Substitute placeholder {XXX} with property value of "XXX"
                return GetObjectPropertyValueString(context, query_object, match.Groups[1].Value);
            };
            // The pattern takes everything between a '{' and the next '}' as the property path, so
            // braces cannot be nested and a lone '{' with no closing brace stays literal.
            return Regex.Replace(value_format, @"\{([^\}]+)\}", evaluator, RegexOptions.IgnoreCase);
        }

        // Returns the value at the hierarchical property location specified (ie. "Name/FullName").
        static string? GetObjectPropertyValueString(IContext context, object input_object, string property_name)
        {
            object? property_object = null;
            try
            {
                // The path is split on '/' to walk nested properties; a read failure is logged and
                // leaves the result null instead of breaking the whole format.
                property_object = new InstancePropertyReader(property_name, new[] { '/' }, false).ReadValue(input_object);
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
            }
            return property_object?.ToString();
        }

        public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
        {
            // A checked DisplayAsList makes the field a fixed combo filled by GetFieldValues;
            // otherwise it is a plain edit box.
            field_type = kfi_field_settings[DISPLAY_AS_LIST].Checked ? KfiFieldTypes.ComboFixed
                                                                     : KfiFieldTypes.Edit;
            return ActionResult.OK;
        }

        public ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
        {
            try
            {
                using var search_form = new ProjectSearch_Form();
                // The search field argument is ignored; only the filter text and result limit
                // reach the API search.
                BaseSearch_Form.SearchDelegate search_delegate = (search_field, filter_value, max_results) =>
                {
                    context.Logger.LogInformation($"Searching projects: FilterText='{filter_value}'");
                    return SearchProjects(context, connection_settings, filter_value, max_results);
                };

                // Any result other than OK, including a closed dialog, returns Canceled and leaves
                // both value lists untouched.
                if (search_form.ShowDialog<ProjectSummary>(context, null, context.OwnerWindowHandle, "Search for Project",
                                   search_delegate, false, null, out ProjectSummary? selected_item) == DialogResult.OK)
                {
                    // Replace value format placeholders with values from Project object.
                    display_values.Clear();
                    // Exactly one display value and one hidden value are produced from the
                    // selected project, formatted with the same templates as the list values.
                    display_values.Add(ReplaceValueFormatPlaceholders(context, kfi_field_settings[DISPLAY_VALUE_FORMAT].Value, selected_item));
                    hidden_values.Clear();
                    hidden_values.Add(ReplaceValueFormatPlaceholders(context, kfi_field_settings[HIDDEN_VALUE_FORMAT].Value, selected_item));

                    return ActionResult.OK;
                }

                return ActionResult.Canceled;
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("ShowBrowseDialog Ex: " + ex.Message);
                return ActionResult.Error;
            }
        }

        /// <summary>
        /// Pairs the display and hidden strings formatted from a single project so they stay
        /// together while sorting.
        /// </summary>
        class LookupItem
        {
            public string? DisplayValue { get; set; }
            public string? HiddenValue { get; set; }
        }
    }
}
