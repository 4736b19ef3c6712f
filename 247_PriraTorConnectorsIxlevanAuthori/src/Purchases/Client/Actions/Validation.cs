/*
 * Checks field values by running an OData filter lookup against the purchases API and treating
 * whether anything matched as pass or fail. SettingDefinitions registers the lookup query and mode
 * settings. ValidateValues reads them, resolves placeholders, builds the filter and calls
 * LookupItems, which gets an API client from the factory and runs the search handler
 * synchronously. The chosen mode decides whether a match means valid or invalid. Exceptions are
 * logged and returned as a failure rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Ixlevan.Authority.Purchases.WebApi;
using PriraTor.Connectors.IxlevanAuthority.OData;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Shared.Core;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.IxlevanAuthority.Purchases.Client.Actions;

internal class Validation<TDataModel> : IValidation
{
    /// <summary>
    /// The Description text, not the member name, is what the list setting offers to the user.
    /// </summary>
    private enum ValidationModes
    {
        [Description("Success When Exists")]
        SuccessWhenExists,

        [Description("Fail When Exists")]
        FailWhenExists
    }

    private const string LOOKUP_QUERY = "LookupQuery";
    private const string VALIDATION_MODE = "ValidationMode";
    /// <summary>
    /// Built once per instance from the enum descriptions, in declaration order.
    /// </summary>
    private readonly string[] VALIDATION_MODES;
    private readonly IClientFactory _clientFactory;
    private readonly ISearchHandler<TDataModel> _searchHandler;
    
    public Validation(IClientFactory client_factory, ISearchHandler<TDataModel> search_handler)
    {
        _clientFactory = client_factory;
        _searchHandler = search_handler;
        
        VALIDATION_MODES = Enum.GetValues(typeof(ValidationModes))
            .Cast<ValidationModes>()
            .Select(i => i.GetDescription())
            .ToArray();
    }
    
    public bool SettingDefinitions(IContext context, ISettings validation_settings)
    {
        validation_settings.AddTextSetting(LOOKUP_QUERY, "Lookup Query", "Specify an ODATA filter string to be used to find an object of the specified lookup type. The following query can be used to match invoice by creditor and invoice number: \"CreditorId eq '<<F1>>' and InvoiceReference eq '<<F2>>'\"."); 
        // SelectOnly restricts the value to VALIDATION_MODES, and the default is the
        // success-when-exists description.
        validation_settings.AddListSetting(VALIDATION_MODE, "Validation Mode", "The validation mode to apply based on the lookup results", ConnectorEditModes.SelectOnly, ValidationModes.SuccessWhenExists.GetDescription(), VALIDATION_MODES);
        
        return true;
    }

    public ActionResult ValidateValues(IContext context, ISettings connection_settings, ISettings validation_settings, IEnumerable<string> values_to_validate, IList<string> validation_errors, out bool is_valid)
    {
        // Set first, so every early return and the catch block leave the values invalid.
        is_valid = false;

        try
        {
            // Placeholders are replaced before the blank check, so a query made only of
            // placeholders that resolve to nothing is still rejected. Each value has its quotes
            // doubled, so it stays inside the OData string literal that encloses it.
            var lookupQueryString = context.ReplacePlaceholders(validation_settings[LOOKUP_QUERY].Value, null, value => value?.Replace("'", "''"));
            var validationMode = validation_settings[VALIDATION_MODE].Value.GetValue<ValidationModes>();

            if (string.IsNullOrEmpty(lookupQueryString))
            {
                context.Logger.LogWarning("Validation lookup must not be blank");
				validation_errors.Add("Validation lookup must not be blank");
				return ActionResult.Failure;
            }

            // The setting holds only the filter expression, so "CreditorId eq 'A1'" becomes
            // "$filter=CreditorId eq 'A1'".
            var oDataQuery = ODataQuery.FromQueryString("$filter=" + lookupQueryString);

            context.Logger.LogInformation("Executing validation lookup");
            var result = LookupItems(context, connection_settings, oDataQuery,  out var accounts);

            // A failed client creation passes straight through, with is_valid still false.
            if (result != ActionResult.Success)
            {
                return result;
            }

            // A null result counts as empty: with FailWhenExists, zero matches gives valid and one
            // or more gives invalid; the other mode is the reverse.
            if(validationMode == ValidationModes.FailWhenExists)
            {
				is_valid = (accounts == null || !accounts.Any());
			}
            else
            {
                is_valid = (accounts != null && accounts.Any());
            }

			return ActionResult.Success;
        }
        catch (Exception ex)
        {
			context.Logger.LogWarning(ex, ex.ToString());
			context.LogUserErrorMessage("ValidateValues Ex: " + ex.Message);
            return ActionResult.Failure;
        }
    }
    
    private ActionResult LookupItems(IContext context, ISettings connection_settings, ODataQuery odata_query, out IEnumerable<TDataModel> search_results)
    {
        context.Logger.LogInformation("Executing query: " + odata_query.Text);
        
        // search_results must still be assigned on this path, hence the null.
        if (!_clientFactory.CreateApiClient(context, connection_settings, out AccountsPayableOcrClient? client))
        {
            search_results = null;
            return ActionResult.Failure;
        }

        // Blocks on the async search, so its exceptions surface here unwrapped and are caught by
        // ValidateValues.
        search_results = _searchHandler.SearchAsync(client, odata_query).GetAwaiter().GetResult();
        
        // Count() enumerates the results, and a null result is logged as 0.
        context.Logger.LogInformation($"Search returned {search_results?.Count() ?? 0} result(s)");
        
        return ActionResult.Success;
    }
}
