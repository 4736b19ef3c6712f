using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.ZenviNix.WebApi;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.ZenviNix.Client.Actions;

// Definition for the Lookup Buildings KFI Field.
// This KFI field retrieves buildings from the ZenviNix API using a query filter defined in KFI settings and
// populate a value into the destination field.
internal class LookupBuildings : IKfiBrowse
{
    #region KFI Settings
    const string FILTER = "Filter";
    const string ORDER_BY = "OrderBy";
    const string MAX_RESULTS = "MaxResults";
    const string DISPLAY_VALUE_FORMAT = "DisplayValueFormat";
    const string HIDDEN_VALUE_FORMAT = "HiddenValueFormat";
    #endregion

    readonly IApiClientPool _clientPool;

    public LookupBuildings(IApiClientPool client_pool)
    {
        _clientPool = client_pool;
    }

    // This method returns whether the kfi field settings indicate the kfi field has hidden data
    // returns false if can't determine at this time.
    public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
    {
        // An empty or missing Output Value Format means no hidden data; any non-empty format, even
        // plain text, counts as hidden data.
        returns_hidden_data = !String.IsNullOrEmpty(kfi_field_settings[HIDDEN_VALUE_FORMAT].Value);
        return ActionResult.Success;
    }

    // Queries the buildings and builds the display and hidden values from the results.
    public ActionResult GetFieldValues(IContext context, ISettings connection_settings, ISettings kfi_field_settings,
        List<string> display_values, List<string> hidden_values)
    {
        // If no client can be created, the lists are left untouched and no query is made.
        if (!_clientPool.CreateClient(context, connection_settings, out var api_client))
        {
            return ActionResult.Error;
        }

        // The client is disposed in the finally block on every path past this point, including
        // when the query throws.
        try
        {
            // Execute the query asynchronously and wait to obtain the result.
            var response = Task.Run(() => QueryBuildings(context, api_client, kfi_field_settings)).GetAwaiter().GetResult();

            // response.Count is logged as reported by the API, and the loop below uses
            // response.Data, so the two may differ.
            context.Logger.LogInformation($"{response.Count} results found");

            // Both lists are cleared only after the query succeeds, so a failed query leaves the
            // caller's previous values in place.
            display_values.Clear();
            hidden_values.Clear();

            // Get the display value and hidden value formats to replace with column names.
            string display_value_format = kfi_field_settings[DISPLAY_VALUE_FORMAT].Value;
            string hidden_value_format = kfi_field_settings[HIDDEN_VALUE_FORMAT].Value;

            // Iterate over the result set. Build the display and hidden values using the formats provided.
            foreach (var building_summary in response.Data)
            {
                // One display value is added per record, so an empty result set returns Success
                // with empty lists.
                display_values.Add(RecordPlaceholderReplacer.Replace(display_value_format, building_summary));
                // Hidden values are built only when a format is set, so hidden_values is either
                // empty or the same length as display_values, index for index.
                if (!String.IsNullOrEmpty(hidden_value_format))
                {
                    hidden_values.Add(RecordPlaceholderReplacer.Replace(hidden_value_format, building_summary));
                }
            }

            return ActionResult.Success;
        }
        catch (Exception error)
        {
            // The full exception goes to the log, and only its message is shown to the user.
            context.Logger.LogWarning(error, error.ToString());
            context.LogUserErrorMessage(error.Message);
            return ActionResult.Error;
        }
        finally
        {
            // The client comes from the pool per call and is disposed here once the values are
            // built.
            api_client.Dispose();
        }
    }

    // Builds HTTP request object and parses HTTP response object using ZenviNix Api Client Wrapper.
    async Task<ArrayResponse<BuildingSummary>> QueryBuildings(IContext context, ZenviNixApiClient api_client, ISettings kfi_field_settings)
    {
        // Only the filter has context placeholders such as <<F1>> replaced; OrderBy and MaxResults
        // are sent as typed. int.Parse throws on an empty or non-numeric MaxResults, and
        // GetFieldValues reports that as an error.
        var parameters = new QueryBuildingsParams
        {
            Filter = context.ReplacePlaceholders(kfi_field_settings[FILTER].Value),
            OrderBy = kfi_field_settings[ORDER_BY].Value,
            Top = int.Parse(kfi_field_settings[MAX_RESULTS].Value),
        };

        // ConfigureAwait(false) together with Task.Run keeps the continuation off the caller's
        // context while GetFieldValues blocks on the result.
        return await api_client.QueryBuildings(parameters).ConfigureAwait(false);
    }

    // This method returns the kfi field type to the core engine.
    // The type returned indicates whether the field is a Value or Line Item type.
    // In this method we return a Value type.
    public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
    {
        field_type = KfiFieldTypes.Value;
        return ActionResult.Success;
    }

    // Defines the KFI field settings pertaining to this action.
    public bool SettingDefinitions(IContext context, ISettings setting_definitions)
    {
        setting_definitions.AddTextSetting(FILTER, "Filter", "Filter results based on these conditions (e.g. Name eq '<<F1>>'.");
        setting_definitions[FILTER].Tooltip += "\n\nSupported operators are: \"eq\"(equals), \"ne\"(not equals), \"gt\"(greater than), \"ge\"(greater than or equal to), \"lt\"(less than) and \"le\"(less than or equal to).";
        setting_definitions[FILTER].Tooltip += "\n\nSupported logical operators: \"and\", \"or\" as well as \"not\".";
        setting_definitions.AddTextSetting(ORDER_BY, "Order By", "Filter resources in ascending \"asc\" or descending \"desc\" order (e.g. Number asc).");
        setting_definitions.AddTextSetting(MAX_RESULTS, "Max Result", "Maximum results to return, default is 1 to return a single item.", ConnectorTextBoxValidations.IsInteger, default_value: "1");
        setting_definitions.AddBrowseSetting(DISPLAY_VALUE_FORMAT, "Display Value Format", "The format to use for display value of the result (e.g. \"{Number}\")", ConnectorBrowseButtons.SettingPlaceholder, default_value: "{Number}");
        setting_definitions.AddBrowseSetting(HIDDEN_VALUE_FORMAT, "Output Value Format", "The format to use for output value of the result (e.g. \"{BuildingId}\")",
            ConnectorBrowseButtons.SettingPlaceholder);
        // The handler is added each time the definitions are built, so calling this more than once
        // on the same object adds it again.
        setting_definitions.SettingBrowsing += OnSettingBrowsing;
        return true;
    }

    private void OnSettingBrowsing(object sender, SettingBrowsingEventArgs e)
    {
        try
        {
            string setting_id = e.CurrentSetting.Id;
            // Browsing any other setting does nothing here, and the value stays unchanged.
            if (setting_id == DISPLAY_VALUE_FORMAT || setting_id == HIDDEN_VALUE_FORMAT)
            {
                e.Context.Logger.LogInformation("Getting object properties for placeholder names list");

                // Get the list of properties defined in the BuildingSummary class.
                var property_names = typeof(BuildingSummary).GetProperties().Select(property => property.Name).ToList();

                // Use the Chooser Form to show the list of values from which to choose.
                if (e.Context.GetService<IFormTools>().ShowChooseFromListForm("Building Summary Fields", "",
                        property_names, null, true,
                        out IEnumerable<string> selected_values, null, e.Context.OwnerWindowHandle) == ActionResult.Success)
                {
                    // Replace the chosen values with placeholder syntax.
                    var selected_names = selected_values.Select(property_name => "{" + property_name + "}").ToList();
                    // Chosen placeholders are added to the end of the current value,
                    // space-separated, so "{Number}" plus Name becomes "{Number} {Name}". A
                    // leading space appears when the value was empty.
                    e.NewValue = e.NewValue + " " + string.Join(" ", selected_names);
                    return;
                }
            }
        }
        catch (Exception error)
        {
            e.Context.Logger.LogWarning(error, error.ToString());
            e.Context.LogUserErrorMessage(error.Message);
            // Cancelling keeps the setting's previous value after a failure.
            e.Cancel = true;
        }
    }

    // We don't need to implement this method as the KFI field type will always be "Value".
    public ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
    {
        // The field type is always Value, so this dialog is never offered.
        throw new NotSupportedException();
    }
}
