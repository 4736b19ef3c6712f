/*
 * Supplies a lookup that finds work orders by label and returns them as formatted strings.
 * SettingDefinitions registers two free-text lookup settings, a filter and an output format, under
 * the keys that LookupValuesAsync later reads. LookupValuesAsync builds a client from the
 * connector and the connection settings, and collects every work order the label query yields into
 * a list. It then hands that list to SerializeToResultList. Any exception along that path is
 * logged and turned into an error result that carries the exception message.
 */
using PriraTor.Connectors.TalnoRel.Api.Models.Responses;
using PriraTor.Connectors.TalnoRel.Api.Models.SearchFieldsMappers;
using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Connectors.Sdk.Actions;
using PriraTor.WebApps.Connectors.Sdk.Actions.Lookup;
using PriraTor.WebApps.Connectors.Sdk.Authorisation;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.TalnoRel.Actions;

internal class WorkOrderLookupProvider : ILookup
{
    /// <summary>
    /// These keys are shared by SettingDefinitions and the lookupSettings indexer in
    /// LookupValuesAsync, so both methods must use the same strings.
    /// </summary>
    private const string SearchFilter = "SearchFilter";
    private const string OutputFormat = "OutputFormat";
    private readonly Connector _connector;


    public WorkOrderLookupProvider(Connector connector)
    {
        _connector = connector;

    }


    public bool SettingDefinitions(IContext context, ISettings lookupSettings)
    {
        lookupSettings.AddTextSetting(
            SearchFilter,
            "Filter",
            "WorkOrderName for the job in question.",
            TextBoxValidations.None,
            "");

        lookupSettings.AddTextSetting(
            OutputFormat,
            "Format",
            "Output format",
            TextBoxValidations.None,
            "");

        return true;
    }

    public async Task<LookupValuesResult> LookupValuesAsync(
        IContext context,
        ISettings connectionSettings,
        ClientAuthorisation clientAuthorisation,
        ISettings lookupSettings,
        CancellationToken cancellationToken)
    {
        try
        {
            context.Logger.LogInformation("Searching for workorder " + lookupSettings[SearchFilter].Value);
            var client = _connector.CreatePrimeClient(context, connectionSettings);
            // The whole sequence is buffered with ToListAsync before formatting, so a failure at
            // any point returns the error result and no partial values.
            var workOrders = await client.GetWorkOrderByLabel(lookupSettings[SearchFilter].Value, cancellationToken).ToListAsync(cancellationToken).ConfigureAwait(false);

            context.Logger.LogInformation("Formatting search results");
            var valueList = SerializeToResultList(workOrders, lookupSettings[OutputFormat].Value, context);
            return new LookupValuesResult(StatusCodes.Success, valueList);
            
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.ToString());
            return new LookupValuesResult(StatusCodes.Error, ex.Message);
        }

    }

    private LookupValueList SerializeToResultList(IReadOnlyList<WorkOrder> models, string outputFormat, IContext context)
    {

        context.Logger.LogInformation("Prime: Using output format: " + outputFormat);

        // An empty or whitespace format falls back to the single item ID. Otherwise items are
        // split on a pipe, so "ID|Label" gives two items.
        var outputs = string.IsNullOrWhiteSpace(outputFormat) ? new[] { "ID" } : outputFormat.Split('|');
        var valueList = new LookupValueList();
        // With no models the list stays empty, and the caller still reports success.
        if (models.Count > 0)
        {
            foreach (var model in models)
            {
                var output = "";                

                foreach (var item in outputs)
                {
                    context.Logger.LogInformation("Prime: Using output item: " + item.Trim());
                    // The ID item matches after trimming and ignoring case, and it takes model.Id
                    // rather than an attribute.
                    if (item.Trim().ToUpper() == "ID")
                    {
                        // Values are joined with a double pipe. For example, format "ID|Label"
                        // with id 7 and label Pump gives "7||Pump".
                        if (output == "") output = model.Id;
                        else output = output + "||" + model.Id;
                    }
                    else
                    {
                        // Other items are resolved by reflection against the attribute type's
                        // public properties, ignoring case; a null property value becomes empty,
                        // and an unknown name throws and ends up in the caller's catch.
                        var p = model.Attributes.GetType().GetProperty(item.Trim(), System.Reflection.BindingFlags.IgnoreCase | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
                        var value = p.GetValue(model.Attributes)?.ToString() ?? "";
                        if (output == "") output = value;
                        else output = output + "||" + value;

                    }
                }
                context.Logger.LogInformation("Prime: final item: " + output);
                var key = output;
                var display = model.Attributes.Label;
                // The joined string is used as both the key and the display text of the entry.
                valueList.Add(key, key);
            }
        }

        return valueList;
    }
}
