/*
 * Supplies a list-type lookup field. It finds one building by its number through the ZenviNix web
 * API, queries that building's creditors with a user-set filter, order and limit, and turns each
 * creditor into a display string and, optionally, a hidden output string. GetFieldValues drives
 * the flow: it creates a pooled API client, runs the async QueryBuildingCreditors to completion
 * and disposes the client afterwards. SettingDefinitions registers the setting keys that the other
 * methods read back from kfi_field_settings. It also wires OnSettingBrowsing so the two format
 * settings can be filled by picking Creditor property names as placeholders.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.ZenviNix.WebApi;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace PriraTor.Connectors.ZenviNix.Client.Actions
{
    internal class LookupBuildingCreditors : IKfiBrowse
    {
        /// <summary>
        /// These keys are registered in SettingDefinitions and read back from kfi_field_settings
        /// elsewhere, so both sides must use the same string.
        /// </summary>
        private const string BUILDING_NUMBER = "BuildingNumber";
        private const string FILTER = "Filter";
        private const string ORDER_BY = "OrderBy";
        private const string MAX_RESULTS = "MaxResults";

        private const string DISPLAY_VALUE_FORMAT = "DisplayValueFormat";
        private const string HIDDEN_VALUE_FORMAT = "HiddenValueFormat";

        private readonly IApiClientPool _clientPool;

        public LookupBuildingCreditors(IApiClientPool client_pool)
        {
            _clientPool = client_pool;
        }

        public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings,
            ISettings kfi_field_settings, out bool returns_hidden_data)
        {
            // Hidden data exists only when an output format is set, which matches GetFieldValues
            // filling hidden_values only in that case.
            returns_hidden_data =
                !string.IsNullOrEmpty(kfi_field_settings[HIDDEN_VALUE_FORMAT].Value);

            return ActionResult.Ok;
        }

        public ActionResult GetFieldValues(IContext context, ISettings connection_settings,
            ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
        {
            // If no client is created there is nothing to dispose, so this returns before the
            // try/finally.
            if (!_clientPool.CreateClient(context, connection_settings, out var api_client))
            {
                return ActionResult.NotOk;
            }

            try
            {
                // Task.Run runs the async query on the thread pool and GetResult blocks until it
                // finishes. GetResult rethrows the original exception rather than an
                // AggregateException, so the catch below gets messages such as "Could not find
                // building number" as thrown.
                var result = Task.Run(() => QueryBuildingCreditors(context, api_client, kfi_field_settings))
                    .GetAwaiter().GetResult();
                context.Logger.LogInformation($"{result.Count} results found");

                // The lists are cleared so that the new results replace anything they held before.
                display_values.Clear();
                hidden_values.Clear();

                var display_format = kfi_field_settings[DISPLAY_VALUE_FORMAT].Value;
                var hidden_format = kfi_field_settings[HIDDEN_VALUE_FORMAT].Value;

                // Each creditor adds one display value. Hidden values are added only when a format
                // is set, so hidden_values is either the same length as display_values or empty.
                foreach (var creditor in result.Data)
                {
                    display_values.Add(RecordPlaceholderReplacer.Replace(display_format, creditor));

                    if (!string.IsNullOrEmpty(hidden_format))
                    {
                        hidden_values.Add(RecordPlaceholderReplacer.Replace(hidden_format, creditor));
                    }
                }

                return ActionResult.Ok;
            }
            catch (Exception ex)
            {
                // The full exception goes to the log, while the user sees only its message.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage(ex.Message);

                return ActionResult.NotOk;
            }
            finally
            {
                // Once a client has been created, it is disposed whether the lookup succeeds or
                // fails.
                api_client.Dispose();
            }
        }

        private async Task<ArrayResponse<Creditor>> QueryBuildingCreditors(IContext context, ZenviNixApiClient api_client, ISettings kfi_field_settings)
        {
            // Placeholders in the building number setting are resolved through the context before
            // the value is used in the filter.
            var building_number = context.ReplacePlaceholders(kfi_field_settings[BUILDING_NUMBER].Value);

            // Single quotes are doubled for the OData string literal, so O'Brien becomes Number eq
            // 'O''Brien'. Top = 1 asks for at most one matching building.
            var query_params_building = new QueryBuildingsParams
            {
                Filter = $"Number eq '{building_number?.Replace("'", "''")}'",
                Top = 1
            };

            // This checks the raw setting, so an empty building number throws before any API call
            // is made. GetFieldValues then shows the message to the user.
            if (string.IsNullOrEmpty(kfi_field_settings[BUILDING_NUMBER].Value))
            {
                throw new Exception($"A valid building number is required");
            }

            var building_result = await api_client.QueryBuildings(query_params_building).ConfigureAwait(false);
            // A null response or null Data is treated the same as no match.
            var building = building_result?.Data?.FirstOrDefault();

            if (building == null)
            {
                throw new Exception($"Could not find building number '{building_number}'");
            }

            // The filter also gets placeholder replacement, while OrderBy is passed unchanged.
            // int.Parse throws on an empty or non-numeric MaxResults, and GetFieldValues turns
            // that into NotOk.
            var query_params_creditors = new ODataParams
            {
                Filter = context.ReplacePlaceholders(kfi_field_settings[FILTER].Value),
                OrderBy = kfi_field_settings[ORDER_BY].Value,
                Top = int.Parse(kfi_field_settings[MAX_RESULTS].Value)
            };

            // Creditors are queried by the found building's Id, not by the number the user
            // entered.
            return await api_client.QueryBuildingCreditors(building.Id, query_params_creditors).ConfigureAwait(false);
         }

        public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings,
            ISettings kfi_field_settings, out KfiFieldTypes field_type)
        {
            // The field always presents its values as a list.
            field_type = KfiFieldTypes.List;
            return ActionResult.Ok;
        }

        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            setting_definitions.AddBrowseSetting(BUILDING_NUMBER, "Building Number",
                "Lookup creditors for this building number");

            setting_definitions.AddTextSetting(FILTER, FILTER,
                "Filter results based on these conditions (e.g. AustralianBusinessNumber eq '<<F1>>'.");

            setting_definitions[FILTER].Tooltip +=
                "\n\nSupported operators are: \"eq\"(equals), \"ne\"(not equals), \"gt\"(greater than), " +
                "\"ge\"(greater than or equal to), \"lt\"(less than) and \"le\"(less than or equal to).";
            setting_definitions[FILTER].Tooltip += "\n\nSupported logical operators: \"and\", \"or\" as well as \"not\".";

            setting_definitions.AddTextSetting(ORDER_BY, "Order By",
                "Filter resources in ascending \"asc\" or descending \"desc\" order (e.g. AccountCode asc).");
            // The default of "1" means only one creditor is returned unless the user raises it.
            setting_definitions.AddTextSetting(MAX_RESULTS, "Max Result",
                "Maximum results to return, default is 1 to return a single item.",
                ConnectorTextBoxValidations.AllowNumbersOnly, default_value: "1");

            setting_definitions.AddBrowseSetting(DISPLAY_VALUE_FORMAT, "Display Value Format",
                $"The format to use for display value of the result (e.g. \"{{AccountCode}}\")",
                default_value: "{AccountCode}");

            // Leaving this setting empty makes FieldReturnsHiddenData report no hidden data.
            setting_definitions.AddBrowseSetting(HIDDEN_VALUE_FORMAT, "Output Value Format",
                $"The format to use for output value of the result (e.g. \"{{AustralianBusinessNumber}}\")");

            // OnSettingBrowsing handles browsing for every setting on this definitions object, but
            // acts only on the two format settings.
            setting_definitions.SettingBrowsing += OnSettingBrowsing;

            return true;
        }

        private void OnSettingBrowsing(object sender, SettingBrowsingEventArgs e)
        {
            try
            {
                var setting_id = e.CurrentSetting.Id;

                if (setting_id == DISPLAY_VALUE_FORMAT || setting_id == HIDDEN_VALUE_FORMAT)
                {
                    e.Context.Logger.LogInformation("Getting object properties for placeholder names list");

                    // The choice list holds the public property names of Creditor, which are the
                    // names usable as placeholders.
                    var property_names = typeof(Creditor).GetProperties()
                                                         .Select(property => property.Name)
                                                         .ToList();

                    if (e.Context.GetService<IFormTools>()
                                 .ShowChooseFromListForm("Creditor Fields", "", property_names, null, true,
                                                         out IEnumerable<string> selected_names,
                                                         owner_handle: e.Context.OwnerWindowHandle) == ActionResult.Ok)
                    {
                        var placeholders =
                                selected_names.Select(property_name => "{" + property_name + "}")
                                              .ToList();

                        // Picked names are appended, each wrapped in braces. For example, a value
                        // of "{AccountCode}" plus a picked AustralianBusinessNumber becomes
                        // "{AccountCode} {AustralianBusinessNumber}".
                        e.NewValue += " " + string.Join(" ", placeholders);
                    }
                }
            }
            catch (Exception ex)
            {
                e.Context.Logger.LogWarning(ex, ex.ToString());
                e.Context.LogUserErrorMessage(ex.Message);

                // On any failure the event is marked cancelled after the error is logged and
                // reported to the user.
                e.Cancel = true;
            }
        }

        public ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings, ISettings kfi_field_settings,
            List<string> display_values, List<string> hidden_values)
        {
            // This action offers no browse dialog; calling it always throws.
            throw new NotSupportedException();
        }
    }
}
