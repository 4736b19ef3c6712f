/*
 * Implements a lookup action that finds one business entity by ABN or ACN. It declares three text
 * settings: the number to search, a display format and an output format. When run, it gets the
 * authentication GUID from the owning connector, calls the search-by-ABN operation through the
 * retrying client, and turns the single business entity in the reply into name/value pairs with
 * FieldValuesAppender. Service-reported errors, unexpected reply types and thrown exceptions all
 * come back as ERROR_CONNECTION_FAILED results and do not propagate.
 */
using PriraTor.Connectors.AustralianBusinessRegister.AbrXmlSearch;
using PriraTor.Connectors.AustralianBusinessRegister.Common;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Lookup;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.AustralianBusinessRegister.Service.Actions;

/// <summary>
/// Provides an <see cref="ILookup"/> action for the <see cref="Connector"/>.
/// </summary>
internal class AbnDetailsLookupProvider : ILookup, IActionProvider
{
    /// <summary>
    /// These keys are used both to declare the settings and to read them back in LookupValuesAsync,
    /// so the two uses must stay identical.
    /// </summary>
    private const string SEARCH_FOR_NUMBER = "SearchForNumber";
    private const string DISPLAY_VALUE_FORMAT = "DisplayValueFormat";
    private const string HIDDEN_VALUE_FORMAT = "HiddenValueFormat";

    private readonly Connector _connector;

    public AbnDetailsLookupProvider(Connector connector)
    {
        _connector = connector;
    }

    /// <inheritdoc />
    public bool SettingDefinitions(IContext context, ISettings setting_definitions)
    {
        // The search number and output format default to empty, while the display format defaults
        // to the ASICNumber placeholder.
        setting_definitions.AddTextSetting(SEARCH_FOR_NUMBER, "Search For Number", "Enter the ABN or ACN number to search for", TextBoxValidations.None, "");
        setting_definitions.AddTextSetting(DISPLAY_VALUE_FORMAT, "Display Value Format", "Specify the format to use for the display value returned from the selected item (ie. \"{ASICNumber}\")", TextBoxValidations.None, "{ASICNumber}");
        setting_definitions.AddTextSetting(HIDDEN_VALUE_FORMAT, "Output Value Format", "Specify the format to use for the output value returned from the selected item (ie. \"{ABN[0].identifierValue}\")", TextBoxValidations.None, "");
        return true;
    }

    /// <inheritdoc />
    public async Task<LookupValuesResult> LookupValuesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings lookup_settings, CancellationToken cancellation_token)
    {
        try
        {
            // The GUID check comes first, so no client is built and no network call is made when
            // the GUID is missing.
            if (!_connector.GetAuthenticationGuid(context, connection_settings, out var authentication_guid))
            {
                return new LookupValuesResult(StatusCodes.ERROR_CONNECTION_FAILED,
                    $"A valid Authentication GUID is required");
            }

            var search_for_number = lookup_settings[SEARCH_FOR_NUMBER].Value;

            // Both format strings go to the appender, which decides how placeholders such as
            // {ASICNumber} are filled from the entity.
            var field_values_appender = new FieldValuesAppender(
                context.Logger,
                lookup_settings[DISPLAY_VALUE_FORMAT].Value,
                lookup_settings[HIDDEN_VALUE_FORMAT].Value);

            // The using declaration disposes the wrapper, and with it the SOAP client, when the
            // method exits on any path.
            using var client = _connector.CreateServiceClient(context);
            context.Logger.LogInformation($"Executing ABR search: Method=SearchByABNv201408Async Value={search_for_number}");
            // "N" fills the include-historical-details argument. The wrapper retries communication
            // failures before any exception reaches the catch below.
            var response = await client.SearchByABNv201408Async(search_for_number, "N", authentication_guid).ConfigureAwait(false);

            var response_body = response.ABRPayloadSearchResults.response.Item;
            // The service can report a failure as a ResponseException item inside a normal reply,
            // so it is checked before the entity type.
            if (response_body is ResponseException ex_response)
            {
                context.Logger.LogWarning($"Search failed: Code='{ex_response.exceptionCode}' Description='{ex_response.exceptionDescription}'");
                return new LookupValuesResult(StatusCodes.ERROR_CONNECTION_FAILED, $"Search failed: Code='{ex_response.exceptionCode}' Description='{ex_response.exceptionDescription}'");
            }

            // Any item type other than the business-entity response is rejected with its type
            // name.
            if (response_body is not ResponseBusinessEntity201408 business_entity_response)
            {
                context.Logger.LogWarning("Unexpected response type: " + response_body.GetType().Name);
                return new LookupValuesResult(StatusCodes.ERROR_CONNECTION_FAILED, "Unexpected response type: " + response_body.GetType().Name);
            }

            context.Logger.LogInformation("Found business entity: ASICNumber=" + business_entity_response.ASICNumber);

            var display_names = new List<string>();
            var hidden_values = new List<string>();

            // One entity fills both lists, one display name and one output value per item the
            // appender produces.
            field_values_appender.AppendItem(business_entity_response, display_names, hidden_values);

            // Zip the two collections for the additional returned values
            var items = display_names.Zip(hidden_values, (name, val) => new LookupValue { Name = name, Value = val });

            // Zip pairs the lists index by index and stops at the shorter one, so unmatched
            // entries are dropped.
            return new LookupValuesResult(StatusCodes.SUCCESS, items);
        }
        catch (Exception ex)
        {
            // Any exception, including one rethrown after retries are exhausted, becomes a failed
            // result carrying its message.
            context.Logger.LogWarning(ex, ex.ToString());
            return new LookupValuesResult(StatusCodes.ERROR_CONNECTION_FAILED, ex.Message);
        }
    }
}
