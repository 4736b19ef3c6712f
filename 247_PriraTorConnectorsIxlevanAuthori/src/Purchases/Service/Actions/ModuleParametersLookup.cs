/*
 * Fetches the Accounts Payable OCR module parameters from the purchases web API and returns them
 * as name/value lookup values. The lookup registers one text setting, a display value format. When
 * that setting has a value, ObjectPlaceholderReplacer builds the pairs from the format and the
 * returned parameters; otherwise six fixed parameters are listed under their property names. A
 * client is created from the injected factory on each call, and failures come back as a status
 * with messages instead of being thrown.
 */
namespace PriraTor.Connectors.IxlevanAuthority.Purchases.Service.Actions;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using global::Ixlevan.Authority.Purchases.WebApi;

using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Authorisation;
// The SDK's Lookup namespace, which System.Linq's Lookup<,> would hide.
using Lookup = PriraTor.Connectors.Sdk.Service.Actions.Lookup;

using Microsoft.Extensions.Logging;
using PriraTor.Connectors.IxlevanAuthority.Utils;

internal class ModuleParametersLookup : ILookup
{
  /// <summary>
  /// Shared key: SettingDefinitions registers the setting under it and LookupValuesAsync reads it
  /// back.
  /// </summary>
  private const string DISPLAY_VALUE_FORMAT = "DisplayValueFormat";
  private readonly IClientFactory _clientFactory;

  public ModuleParametersLookup(IClientFactory client_factory)
  {
    this._clientFactory = client_factory;
  }

  public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
  {
    kfi_field_settings.AddTextSetting(DISPLAY_VALUE_FORMAT, "Display Value Format", "Display format to use for returned module parameters");

    return true;
  }

  public async Task<Lookup.LookupValuesResult> LookupValuesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings lookup_settings, CancellationToken cancellation_token)
  {
    try
    {
      string display_value_format = lookup_settings[DISPLAY_VALUE_FORMAT].Value;

      var clientResult = _clientFactory.CreateApiClient<AccountsPayableOcrClient>(context, connection_settings, client_authorisation, out var apiClient);

      // Item1 is the factory's status and Item2 its message; any status other than OK is returned
      // as is, before any API call.
      if (clientResult.Item1 != StatusCodes.STATUS_OK)
      {
        return new(clientResult.Item1, clientResult.Item2);
      }

      context.Logger.LogInformation("Getting Accounts Payable OCR Module Parameters");
      var moduleParametersResponse = await apiClient.GetModuleParametersAsync(cancellation_token).ConfigureAwait(false);

      // Stays empty, and is not returned, when the API status is not OK.
      List<Lookup.LookupValue> lookupValues = [];

      if (moduleParametersResponse.Status == ApiResponseOfAccountsPayableOcrModuleParametersDataStatus.OK)
      {
        // A null or empty format selects the fixed six-pair listing instead.
        if (!string.IsNullOrEmpty(display_value_format))
        {
          // Each dictionary entry becomes one lookup value, with the key as Name and the value as
          // Value.
          var res = ObjectPlaceholderReplacer.GenerateDictionary(context.Logger, display_value_format, moduleParametersResponse.Result);

          List<Lookup.LookupValue> lookup_results = res.Select(kvp => new Lookup.LookupValue { Name = kvp.Key, Value = kvp.Value }).ToList();

          lookupValues.AddRange(lookup_results);
        }
        else
        {
          // Three of these six values go through ToString; the other three are assigned as the API
          // returned them.
          lookupValues.Add(new Lookup.LookupValue { Name = nameof(AccountsPayableOcrModuleParameters.DefaultPostingDate), Value = moduleParametersResponse.Result.DefaultPostingDate });
          lookupValues.Add(new Lookup.LookupValue { Name = nameof(AccountsPayableOcrModuleParameters.DisplayBankDetails), Value = moduleParametersResponse.Result.DisplayBankDetails });
          lookupValues.Add(new Lookup.LookupValue { Name = nameof(AccountsPayableOcrModuleParameters.HeldInvoiceToPostedLinkType), Value = moduleParametersResponse.Result.HeldInvoiceToPostedLinkType.ToString() });
          lookupValues.Add(new Lookup.LookupValue { Name = nameof(AccountsPayableOcrModuleParameters.InvoiceAttachmentType), Value = moduleParametersResponse.Result.InvoiceAttachmentType });
          lookupValues.Add(new Lookup.LookupValue { Name = nameof(AccountsPayableOcrModuleParameters.LineValueGstOverrideTolerance), Value = moduleParametersResponse.Result.LineValueGstOverrideTolerance.ToString() });
          lookupValues.Add(new Lookup.LookupValue { Name = nameof(AccountsPayableOcrModuleParameters.PurchasingCategorisationFlag), Value = moduleParametersResponse.Result.PurchasingCategorisationFlag.ToString() });
        }

        return new(StatusCodes.STATUS_OK, lookupValues);
      }

      // A non-OK API status is reported as a bad request carrying the response's error list.
      return new(StatusCodes.STATUS_BAD_REQUEST, (IEnumerable<string>)moduleParametersResponse.Errors);
    }
    catch (AggregateException aex)
    {
      // Flatten unwraps nested aggregates, and only the first inner exception is logged and its
      // message returned.
      var ex = aex.Flatten().InnerException;
      context.Logger.LogWarning(ex, $"{ex}");
      return new(StatusCodes.STATUS_BAD_REQUEST, ex.Message);
    }
    catch (Exception ex)
    {
      // Any other exception, cancellation included, is logged as a warning and turned into a bad
      // request rather than propagated.
      context.Logger.LogWarning(ex, $"{ex}");
      return new(StatusCodes.STATUS_BAD_REQUEST, ex.Message);
    }
  }
}
