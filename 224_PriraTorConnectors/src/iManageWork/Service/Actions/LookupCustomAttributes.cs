/*
 * Lists the values of one numbered custom attribute as name/value lookup entries, optionally
 * narrowed by a parent attribute alias. SettingDefinitions declares three text settings whose keys
 * LoadSettings reads back into a LookupCustomAttributesSettings record. LookupValuesAsync loads
 * those settings, builds a client sized by MaxResults, checks the attribute number, searches and
 * sorts the results by description. Failures come back as status results: API exceptions keep
 * their service status and any other exception becomes a temporary error.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Lookup;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.iManageWork.RestApi;
using PriraTor.iManageWork.RestApi.QueryParams;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.iManageWork.Service.Actions
{
  internal class LookupCustomAttributes : ILookup
  {
    private const string CUSTOM_ATTRIBUTE_NUMBER = "CustomAttributeNumber";
    private const string PARENT_CUSTOM_ATTRIBUTE_NAME = "ParentCustomAttributeName";
    private const string MAX_RESULTS = "MaxResults";

    private readonly Connector _connector;

    public LookupCustomAttributes(Connector connector)
    {
      _connector = connector;
    }

    /// <summary>
    /// Defaults are attribute 1, no parent restriction and 200 results; these keys must match the
    /// ones read in LoadSettings.
    /// </summary>
    public bool SettingDefinitions(IContext context, ISettings lookup_settings)
    {
      lookup_settings.AddTextSetting(CUSTOM_ATTRIBUTE_NUMBER, "Custom attribute number",
        "Specify the custom attribute, between 1 and 30, to lookup",
        TextBoxValidations.Numeric,
        "1");

      lookup_settings.AddTextSetting(PARENT_CUSTOM_ATTRIBUTE_NAME, "Restrict view using parent attribute alias",
        "", 
        TextBoxValidations.None,
        "");

      lookup_settings.AddTextSetting(MAX_RESULTS, "Max Results",
        "Specify the maximum number of results that search can return",
        TextBoxValidations.Numeric,
        "200");

      return true;
    }

    /// <summary>
    /// The attribute number is read with -1 as the ValueAsInt32 fallback and MaxResults with 200; a
    /// -1 is then caught by the positive-number check in LookupValuesAsync.
    /// </summary>
    private static LookupCustomAttributesSettings LoadSettings(ISettings action_settings)
    {
      return new LookupCustomAttributesSettings
      {
        CustomAttributeNumber = action_settings[CUSTOM_ATTRIBUTE_NUMBER].ValueAsInt32(-1),
        ParentCustomAttributeName = action_settings[PARENT_CUSTOM_ATTRIBUTE_NAME].Value,
        MaxResults = action_settings[MAX_RESULTS].ValueAsInt32(200)
      };
    }

    public async Task<LookupValuesResult> LookupValuesAsync(IContext context, ISettings connection_settings,
      ClientAuthorisation client_authorisation, ISettings lookup_settings, CancellationToken cancellation_token)
    {
      try
      {
        var settings = LoadSettings(lookup_settings);

        var status_code = _connector.CreateClient(context, connection_settings, client_authorisation, out var client,
          out var error_message, settings.MaxResults);

        if (status_code != StatusCodes.Successful)
        {
          return new LookupValuesResult(status_code, error_message);
        }

        // Only zero and negative numbers, including the -1 fallback from LoadSettings, are
        // rejected; no upper bound is checked in this method, and the client has already been
        // created by this point.
        if (settings.CustomAttributeNumber <= 0)
        {
          context.Logger.LogWarning("Custom attribute number is required to lookup custom attributes");

          return new LookupValuesResult(StatusCodes.TemporaryError,
            "Custom attribute number is required to lookup custom attributes");
        }

        var api_response = await client.SearchCustomAttributesAsync(settings.CustomAttributeNumber, new CustomsQueryParams(), settings.ParentCustomAttributeName, cancellation_token).ConfigureAwait(false);
        // If Data is null the chain yields null; otherwise each attribute's Description becomes
        // the display Name and its Id the stored Value, ordered by Description. The query is
        // deferred, so the sorting runs when the sequence is enumerated.
        var attribute_values = api_response.Data?
          .OrderBy(attribute => attribute.Description)
          .Select(attribute => new LookupValue
          {
            Name = attribute.Description,
            Value = attribute.Id
          });

        // Replaces a null sequence with an empty one, so a successful result never carries null
        // values.
        attribute_values ??= [];
        return new LookupValuesResult(StatusCodes.Successful, attribute_values);
      }
      catch (ApiException ex)
      {
        context.Logger.LogWarning(ex, $"{ex}");
        return new LookupValuesResult(ex.GetServiceStatusCode(), ex.Message);
      }
      catch (Exception ex)
      {
        context.Logger.LogWarning(ex, $"{ex}");
        return new LookupValuesResult(StatusCodes.TemporaryError, ex.Message);
      }
    }
  }
}
