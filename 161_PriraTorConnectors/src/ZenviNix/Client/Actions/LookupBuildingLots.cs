/*
 * Resolves a building number to a building through a pooled API client, then lists that building's
 * lots as field values. SettingDefinitions declares the settings that the other methods read back
 * by the same keys. It also hooks OnSettingBrowsing so the format settings can be filled with
 * {Property} tags taken from Lot. GetFieldValuesAsync borrows a client and runs QueryBuildingLots,
 * which does a one-result building query and then a lot query shaped by the filter, order and max
 * settings. It formats each lot into a display value and an optional hidden value, and turns any
 * error into a logged user message and ActionResult.Failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.ZenviNix.WebApi;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.ZenviNix.Client.Actions;

/// <summary>
/// IAsyncKfiBrowse - Searches for building lots given a building number
/// </summary>
internal class LookupBuildingLots : IAsyncKfiBrowse
{
    /// <summary>
    /// Setting keys used both when the settings are defined and when they are read from
    /// kfi_field_settings, so a change to one key affects both sides.
    /// </summary>
    private const string BUILDING_NUMBER     = "BuildingNumber";
    private const string FILTER              = "Filter";
    private const string ORDER_BY            = "OrderBy";
    private const string MAX_RESULTS         = "MaxResults";
    private const string DISPLAY_VALUE_FORMAT = "DisplayValueFormat";
    private const string HIDDEN_VALUE_FORMAT  = "HiddenValueFormat";

    private readonly IApiClientPool _clientPool;

    public LookupBuildingLots(IApiClientPool client_pool) => _clientPool = client_pool;

    public ActionResult FieldReturnsHiddenData(
        IContext   context,
        ISettings  connection_settings,
        ISettings  kfi_field_settings,
        out bool   returns_hidden_data)
    {
        // Hidden data is reported only when an output format is set, the same condition
        // GetFieldValuesAsync uses before adding hidden values.
        returns_hidden_data = !string.IsNullOrEmpty(kfi_field_settings[HIDDEN_VALUE_FORMAT].Value);
        return ActionResult.Success;
    }

    public async Task<ActionResult> GetFieldValuesAsync(
        IContext        context,
        ISettings       connection_settings,
        ISettings       kfi_field_settings,
        List<string>    display_values,
        List<string>    hidden_values,
        CancellationToken cancellation_token)
    {
        // When no client can be created, the method returns before the try block, so there is no
        // client to dispose.
        if (!_clientPool.CreateClient(context, connection_settings, out var api_client))
            return ActionResult.Failure;

        try
        {
            var result = await QueryBuildingLots(context, api_client, kfi_field_settings)
                              .ConfigureAwait(false);

            context.Logger.LogInformation($"{result.Count} results found");

            // The lists are cleared only after the query succeeds, so a lookup that throws leaves
            // the caller's earlier values untouched.
            display_values.Clear();
            hidden_values.Clear();

            var display_format = kfi_field_settings[DISPLAY_VALUE_FORMAT].Value;
            var hidden_format  = kfi_field_settings[HIDDEN_VALUE_FORMAT].Value;

            // One display value is added per lot; hidden values are added in step only when the
            // hidden format is non-empty, otherwise hidden_values stays empty.
            foreach (var item in result.Data)
            {
                display_values.Add(RecordPlaceholderReplacer.Replace(display_format, item));
                if (!string.IsNullOrEmpty(hidden_format))
                    hidden_values.Add(RecordPlaceholderReplacer.Replace(hidden_format, item));
            }

            return ActionResult.Success;
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, "Get field values error. Ex={Exception}", ex);
            context.LogUserErrorMessage(ex.Message);
            return ActionResult.Failure;
        }
        finally
        {
            // Runs after success and after every caught failure, so the client is disposed on both
            // paths.
            api_client.Dispose();
        }
    }

    private async Task<ArrayResponse<Lot>> QueryBuildingLots(
        IContext           context,
        ZenviNixApiClient api_client,
        ISettings          kfi_field_settings)
    {
        // Placeholders inside the building number setting are resolved from the context before the
        // value is used.
        var number = context.ReplacePlaceholders(kfi_field_settings[BUILDING_NUMBER].Value);

        // Single quotes are doubled to keep the literal intact: a number O'Neil gives Number eq
        // 'O''Neil'. Top = 1 asks for at most one building.
        var building_params = new QueryBuildingsParams
        {
            Filter = $"Number eq '{number?.Replace("'", "''")}'",
            Top    = 1
        };

        // The emptiness check looks at the raw setting value, not at the placeholder-resolved
        // number.
        if (string.IsNullOrEmpty(kfi_field_settings[BUILDING_NUMBER].Value))
            throw new Exception("A valid building number is required");

        var building_results = await api_client.QueryBuildings(building_params).ConfigureAwait(false);
        var building         = building_results?.Data?.FirstOrDefault();
        // A null response, null data or an empty result all end here and reach the caller's catch
        // as a user-visible error.
        if (building == null)
            throw new Exception($"Could not find building number '{number}'");

        // int.Parse throws on an empty or non-numeric MaxResults value, and the caller's catch
        // turns that into Failure. The filter gets placeholder replacement, but the order setting
        // is passed as entered.
        var lots_params = new ODataParams
        {
            Filter  = context.ReplacePlaceholders(kfi_field_settings[FILTER].Value),
            OrderBy = kfi_field_settings[ORDER_BY].Value,
            Top     = int.Parse(kfi_field_settings[MAX_RESULTS].Value)
        };

        // Lots are queried by the found building's Id rather than by its number.
        return await api_client.QueryBuildingLots(building.Id, lots_params).ConfigureAwait(false);
    }

    public ActionResult GetKfiFieldType(
        IContext    context,
        ISettings   connection_settings,
        ISettings   kfi_field_settings,
        out KfiFieldTypes field_type)
    {
        // Every value this action produces is reported as a string field.
        field_type = KfiFieldTypes.String;
        return ActionResult.Success;
    }

    public bool SettingDefinitions(IContext context, ISettings setting_definitions)
    {
        setting_definitions.AddBrowseSetting(
            BUILDING_NUMBER, "Building Number",
            "Lookup lots for this building number");

        setting_definitions.AddTextSetting(
            FILTER, FILTER,
            "Filter results based on these conditions (e.g. LotNumber eq '<<F1>>').\r\n\r\n"
          + "Supported operators are: \"eq\" (equals), \"ne\" (not equals), \"gt\" (greater than), "
          + "\"ge\" (greater than or equal to), \"lt\" (less than) and \"le\" (less than or equal to).\r\n\r\n"
          + "Supported logical operators: \"and\", \"or\" as well as \"not\".");

        setting_definitions[FILTER].Tooltip += "\n\n";
        setting_definitions[FILTER].Tooltip += "\n\n";

        setting_definitions.AddTextSetting(
            ORDER_BY, "Order By",
            "Filter resources in ascending \"asc\" or descending \"desc\" order (e.g. LotNumber asc).");

        // The UI validates this setting as a number, and its default of 1 yields a single lot.
        setting_definitions.AddTextSetting(MAX_RESULTS, "Max Result",
            "Maximum results to return, default is 1 to return a single item.",
            ConnectorTextBoxValidations.Number, "1");

        setting_definitions.AddBrowseSetting(DISPLAY_VALUE_FORMAT, "Display Value Format",
            "The format to use for display value of the result (e.g. \"{LotAccountCode}\")",
            default, default, "{LotNumber}");

        setting_definitions.AddBrowseSetting(HIDDEN_VALUE_FORMAT, "Output Value Format",
            "The format to use for output value of the result (e.g. \"{LotAccountCode}\")");

        // The handler acts only when a browse is raised for one of the two format settings.
        setting_definitions.SettingBrowsing += OnSettingBrowsing;
        return true;
    }

    private void OnSettingBrowsing(object sender, SettingBrowsingEventArgs e)
    {
        try
        {
            string setting_id = e.CurrentSetting.Id;
            if (setting_id == DISPLAY_VALUE_FORMAT || setting_id == HIDDEN_VALUE_FORMAT)
            {
                e.Context.Logger.LogInformation("Getting object properties for placeholder names list");
                // The offered names are the public property names of Lot, found by reflection, so
                // they follow that type's shape.
                string[] property_names = typeof(Lot).GetProperties()
                    .Select(property => property.Name).ToArray();

                if (e.Context.GetService<Sdk.UI.IFormTools>()
                    .ShowChooseFromListForm("Creditor Fields", "", property_names, null, true,
                        out IEnumerable<string> return_obj, owner_handle: e.Context.OwnerWindowHandle) == ActionResult.Success)
                {
                    // Picking LotNumber and LotAccountCode appends " {LotNumber} {LotAccountCode}"
                    // to the setting's current value.
                    var tag_list = return_obj.Select(property_name => "{" + property_name + "}").ToList();
                    e.NewValue += " " + string.Join(" ", tag_list);
                }
            }
        }
        catch (Exception ex)
        {
            e.Context.Logger.LogWarning(ex, "Browse setting error. Ex={Exception}", ex);
            e.Context.LogUserErrorMessage(ex.Message);
            // On any error the browse is cancelled after the problem is logged and shown to the
            // user.
            e.Cancel = true;
        }
    }

    /// <summary>
    /// Calling this always throws NotSupportedException.
    /// </summary>
    public Task<ActionResult> ShowBrowseDialogAsync(
        IContext        context,
        ISettings       connection_settings,
        ISettings       kfi_field_settings,
        List<string>    display_values,
        List<string>    hidden_values,
        CancellationToken cancellation_token)
        => throw new System.NotSupportedException();
}
