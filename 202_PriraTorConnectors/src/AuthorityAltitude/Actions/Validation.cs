/*
 * Implements a validation action that passes or fails depending on whether a lookup finds records.
 * It declares two settings: an OData filter template and a mode. At validation time the template's
 * placeholders are filled in, and the filter runs through the search handler on an API client
 * built from the connection settings. The mode then decides whether finding records means valid or
 * invalid.
 */
using System.ComponentModel;
using PriraTor.Connectors.AuthorityAltitude.OData;
using PriraTor.Connectors.Shared.Core;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;

namespace PriraTor.Connectors.AuthorityAltitude.Actions;

internal class Validation<TDataModel> : IValidation
{
    private const string LOOKUP_QUERY = "LookupQuery";
    private const string VALIDATION_MODE = "ValidationMode";

    private enum ValidationModes
    {
        [Description("Success When Exists")]
        SuccessWhenExists = 0,
        [Description("Fail When Exists")]
        FailWhenExists = 1
    }

    /// <summary>
    /// Filled once per instance from the enum descriptions, in declaration order, as the list's
    /// choices.
    /// </summary>
    private readonly string[] VALIDATION_MODES;
    private readonly IClientFactory _clientFactory;
    private readonly ISearchHandler<TDataModel> _searchHandler;

    public Validation(
        IClientFactory client_factory,
        ISearchHandler<TDataModel> search_handler)
    {
        _clientFactory = client_factory;
        _searchHandler = search_handler;
        VALIDATION_MODES = Enum
            .GetValues(typeof(ValidationModes))
            .Cast<ValidationModes>()
            .Select(i => i.GetDescription())
            .ToArray();
    }

    /// <summary>
    /// The default is the SuccessWhenExists description, so it matches an entry of the list.
    /// </summary>
    public bool SettingDefinitions(IContext context, ISettings validation_settings)
    {
        validation_settings.AddTextSetting(
            LOOKUP_QUERY, 
            "Lookup Query", 
            "Specify an ODATA filter string to be used to find an object of the specified lookup type. " +
            @"The following query can be used to match invoice by creditor and invoice number: ""CreditorId eq '<<F1>>' and InvoiceReference eq '<<F2>>'"".", 
            ConnectorTextBoxValidations.String);

        validation_settings.AddListSetting(
            VALIDATION_MODE,
            "Validation Mode",
            "The validation mode to apply based on the lookup results",
            ConnectorEditModes.Editable,
            ValidationModes.SuccessWhenExists.GetDescription(),
            VALIDATION_MODES);

        return true;
    }


    public ActionResult ValidateValues(
        IContext context,
        ISettings connection_settings, 
        ISettings validation_settings, 
        IEnumerable<string> values_to_validate,
        IList<string> validation_errors, 
        out bool is_valid)
    {
        // Set first so every early return and the catch path report invalid.
        is_valid = false;

        try
        {
            // Placeholders such as <<F1>> are replaced before the blank check, so a query made
            // only of placeholders that resolve to nothing is treated as blank. Each value has its
            // quotes doubled, so it stays inside the OData string literal that encloses it.
            var odata_filter_expression      = context.ReplacePlaceholders(validation_settings[LOOKUP_QUERY].Value, null, value => value?.Replace("'", "''"));
            var validation_mode              = validation_settings[VALIDATION_MODE].Value.GetValue<ValidationModes>();

            if (string.IsNullOrEmpty(odata_filter_expression))
            {
                context.Logger.LogWarning("Validation lookup must not be blank");
                validation_errors.Add("Validation lookup must not be blank");
                return ActionResult.UnexpectedError;
            }

            // The expanded expression becomes the $filter option. For example, a creditor value
            // A'B gives "CreditorId eq 'A''B'".
            var odata_query = ODataQuery.FromQueryString("$filter=" + odata_filter_expression);

            context.Logger.LogInformation("Executing validation lookup");
            
            var lookup_items_result = LookupItems(context, connection_settings, odata_query, out var search_results);

            // A failed client creation ends here with UnexpectedError and is_valid still false.
            if (lookup_items_result != ActionResult.Success)
                return lookup_items_result;

            // In FailWhenExists mode, a null or empty result means valid and any match means
            // invalid.
            if (validation_mode == ValidationModes.FailWhenExists)
            {
                is_valid = search_results is null || !search_results.Any();
                return ActionResult.Success;
            }

            // SuccessWhenExists, reached for any mode other than FailWhenExists, needs at least
            // one result; a null result counts as none.
            is_valid = search_results?.Any() ?? false;
            return ActionResult.Success;
        }
        catch (Exception ex)
        {
            // Any exception thrown above, whether from placeholder expansion, query parsing or the
            // search, is logged and shown to the user as UnexpectedError.
            context.Logger.LogWarning(ex, ex.ToString());
            context.LogUserErrorMessage("ValidateValues Ex: " + ex.Message);
            return ActionResult.UnexpectedError;
        }
    }
    
    /// <summary>
    /// Builds an accounts-payable API client from the connection settings and runs the search on
    /// it, blocking until it finishes. search_results is set to null when the client cannot be
    /// created.
    /// </summary>
    private ActionResult LookupItems(IContext context, ISettings connection_settings, ODataQuery odata_query, out IEnumerable<TDataModel> search_results)
    {
        context.Logger.LogInformation("Executing query: " + odata_query.Text);

        var client_factory_result = _clientFactory.CreateApiClient<Ixlevan.AuthorityAltitude.WebApi.AccountsPayable.AccountsPayableOcrClient>(context, connection_settings, out var api_client);
        if (!client_factory_result)
        {
            search_results = null;
            return ActionResult.UnexpectedError;
        }

        // GetAwaiter().GetResult() rethrows the search's own exception instead of an
        // AggregateException, so the caller's catch sees the original error.
        search_results = _searchHandler.SearchAsync(api_client, odata_query, CancellationToken.None).GetAwaiter().GetResult();

        // Counting enumerates the results once; a null result is logged as zero.
        context.Logger.LogInformation($"Search returned {search_results?.Count() ?? 0} result(s)");

        return ActionResult.Success;
    }

}
