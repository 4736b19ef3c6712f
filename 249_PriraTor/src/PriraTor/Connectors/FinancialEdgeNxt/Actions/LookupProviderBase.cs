using System.Text.RegularExpressions;
using Blackbaud.SkyApi;
using PriraTor.WebApps.Connectors.Common;
using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Connectors.Sdk.Actions;
using PriraTor.WebApps.Connectors.Sdk.Actions.Lookup;
using PriraTor.WebApps.Connectors.Sdk.Authorisation;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.FinancialEdgeNxt.Actions;

/// <summary>
/// This class is the core full-featured generic implementation for a "key/value" lookup providers. It can be used for any Action Provider
/// that implements the ILookup interface. Generic (placeholder) properties can be specified
/// as part of the lookup action settings to control the mapping between item text and item value.
/// </summary>
internal abstract class LookupProviderBase<TEntity> : ILookup
{
    /// <summary>
    /// Setting keys shared by SettingDefinitions and LookupValuesAsync; renaming one orphans values
    /// already saved under the old key.
    /// </summary>
    private const string DisplayValueFormat = "DisplayValueFormat";
    private const string OutputValueFormat = "OutputValueFormat";
    private const string MaxResults = "MaxResults";

    protected abstract string DefaultDisplayValueFormat { get; }
    protected abstract string DefaultOutputValueFormat { get; }

    /// <summary>
    /// Lookup an aggregated collection of items from one or more endpoints. This collection is used
    /// by the framework to return the actual text & value pairs that represent individual lookup items 
    /// </summary>
    protected abstract Task<IEnumerable<TEntity>> LookupItemsAsync(IContext context,
        ISettings connectionSettings, ClientAuthorisation clientAuthorisation, ISettings lookupSettings,
        int maxResults);

    protected Connector Connector { get; }

    public LookupProviderBase(Connector connector)
    {
        Connector = connector;
    }

    public virtual bool SettingDefinitions(IContext context, ISettings lookupSettings)
    {
        // Both format settings default to the subclass defaults, so an unchanged lookup shows the
        // same text that LookupValuesAsync falls back to.
        lookupSettings.AddTextSetting(DisplayValueFormat, "Display Value Format",
            "Specify the format to use for the display value returned from the selected item (ie. \"" +
            DefaultDisplayValueFormat + "\")",
            TextBoxValidations.Required, DefaultDisplayValueFormat);
        lookupSettings.AddTextSetting(OutputValueFormat, "Output Value Format",
            "Specify the format to use for the output value returned from the selected item (ie. \"" +
            DefaultOutputValueFormat + "\")",
            TextBoxValidations.Required, DefaultOutputValueFormat);
        // The "200" default here must match the fallback parsed in LookupValuesAsync.
        lookupSettings.AddTextSetting(MaxResults, "Max Results",
            "Specify the maximum number of results that the lookup can return",
            TextBoxValidations.PositiveInteger, "200");

        return true;
    }

    public async Task<LookupValuesResult> LookupValuesAsync(IContext context, ISettings connectionSettings, ClientAuthorisation clientAuthorisation,
        ISettings lookupSettings, CancellationToken cancellationToken)
    {
        try
        {
            var displayFormat = lookupSettings.GetValue(DisplayValueFormat, DefaultDisplayValueFormat);
            var outputFormat = lookupSettings.GetValue(OutputValueFormat, DefaultOutputValueFormat);
            // int.Parse throws on a non-numeric value; that exception is caught below and reported
            // as a ConnectorException like any other failure.
            var maxResults = int.Parse(lookupSettings.GetValue(MaxResults, "200"));

            IEnumerable<TEntity> items = await LookupItemsAsync(context, connectionSettings, clientAuthorisation,
                lookupSettings, maxResults).ConfigureAwait(false);
            // Both formats are applied to every item, so each property token is read twice per
            // item; ToList forces this before the count is logged.
            var lookupValues = items.Select(item => new LookupValue
            {
                Name = ReplaceValueFormatPlaceholders(context.Logger, displayFormat, item),
                Value = ReplaceValueFormatPlaceholders(context.Logger, outputFormat, item)
            }).ToList();

            // Chooses singular or plural so the log line reads "1 value" or "3 values".
            var lookupValueText = lookupValues.Count == 1 ? "value" : "values";
            context.Logger.LogInformation("Lookup returned {LookupValuesCount} {LookupValueText}", lookupValues.Count, lookupValueText);

            return new LookupValuesResult(lookupValues);
        }
        catch (HttpClientException httpClientException)
        {
            // Logs status code and response body, which only the HTTP exception carries; the
            // caller sees only the generic message.
            context.Logger.LogError(httpClientException, "Error Looking up values\nHttpStatus Code: {HttpStatusCode}\nMessage: {Message}\n{ResponseBody}", httpClientException.ResponseStatusCode, httpClientException.Message, httpClientException.ResponseBody);
            throw new ConnectorException("Could not lookup values (look in the Event Log for more details)");
        }
        catch (Exception exception)
        {
            // Any other failure, including bad settings or placeholder errors, is reduced to the
            // same generic ConnectorException.
            context.Logger.LogError(exception, "Error Looking up values {Message}", exception.ToString());
            throw new ConnectorException("Could not lookup values (look in the Event Log for more details)");
        }
    }

    /// <summary>
    /// Processes the valueFormat string and returns the result, filling in the
    /// named property tokens (enclosed by braces).  eg. "Invoice #{InvoiceNumber}"
    /// </summary>
    private static string ReplaceValueFormatPlaceholders(ILogger context, string? valueFormat, object queryObject)
    {
        // A null format yields an empty string rather than failing the lookup.
        var format = valueFormat ?? "";

        // Replace every {property} token with the matching property value of the query object
        var result = Regex.Replace(format, @"\{([^\}]+)\}",
            match => GetObjectPropertyValueString(context, queryObject, match.Groups[1].Value),
            RegexOptions.IgnoreCase);

        return result;
    }

    /// <summary>
    /// Returns null when the property cannot be read; Regex.Replace then substitutes an empty
    /// string, so an unknown token such as "{Nmae}" vanishes from the output instead of failing.
    /// </summary>
    private static string? GetObjectPropertyValueString(ILogger logger, object inputObject, string propertyName)
    {
        object? propertyValue = null;
        try
        {
            // '/' separates path segments, so a token such as "{A/B}" reads property B of property
            // A.
            var propertyReader = new InstancePropertyReader(propertyName, new[] { '/' }); 
            propertyValue = propertyReader.ReadValue(inputObject);
        }
        catch (Exception ex)
        {
            logger.LogWarning(ex, "{Message}", ex.ToString());
        }

        return propertyValue?.ToString();
    }
}
