/*
 * Runs a lookup that searches for objects of a configured type using a metadata query, and turns
 * each hit into a display name and value pair. SettingDefinitions registers the five text
 * settings, and LookupValuesAsync reads them back under the same constant keys. LookupValuesAsync
 * creates an API client, builds search options from the settings and walks the paged search
 * results. For each hit it fills the display and value formats through placeholder handlers tied
 * to that hit's id. Any exception becomes an Error result instead of propagating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Connectors.Sdk.Core.Services.ActionService;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Lookup;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.ObjectiveWebTalkPlus.Common.Placeholders;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Service.Actions
{
  internal class LookupObjectProperties : ILookup
  {
    /// <summary>
    /// These keys link the definitions to the reads in LookupValuesAsync, so changing one constant
    /// changes both sides together.
    /// </summary>
    private const string OBJECT_TYPE = "ObjectType";
    private const string METADATA_QUERY = "MetadataQuery";
    private const string DISPLAY_FORMAT = "DisplayFormat";
    private const string VALUE_FORMAT = "ValueFormat";
    private const string SEARCH_RESULT_LIMIT = "SearchResultLimit";

    private readonly IApiClientFactory _clientFactory;

    public LookupObjectProperties(IApiClientFactory client_factory)
    {
      _clientFactory = client_factory;
    }

    public bool SettingDefinitions(IContext context, ISettings setting_definitions)
    {
      setting_definitions.AddTextSetting(OBJECT_TYPE, "Object Type", "Type of object to search for (e.g. document)",
        defaultValue: "document");
      setting_definitions.AddTextSetting(METADATA_QUERY, "Metadata Query",
        "Specify the search query used to find one or more items (e.g. \"object id\" \"is\" \"A406\")");
      setting_definitions.AddTextSetting(DISPLAY_FORMAT, "Display Format",
        "Specify the format to use for display, including placeholders to be used to retrieve the query lookup value. eg: {Name}");
      setting_definitions.AddTextSetting(VALUE_FORMAT, "Value Format",
        "Specify the format to use as value, including placeholders to be used to retrieve the query lookup value. eg: {Name}");
      // The limit is validated as an integer and defaults to 200 because LookupValuesAsync reads
      // it with ValueAsInt32 and passes it to SetMaxResults.
      setting_definitions.AddTextSetting(SEARCH_RESULT_LIMIT, "Search Result Limit",
        "Limit for the number of results the search query can find",
        TextBoxValidations.Integer, "200");

      return true;
    }

    public async Task<LookupValuesResult> LookupValuesAsync(IContext context,
      ISettings connection_settings,
      ClientAuthorisation client_authorisation,
      ISettings lookup_settings,
      CancellationToken cancellation_token)
    {
      try
      {
        var client_result = _clientFactory.CreateApiClient(context, connection_settings, client_authorisation, out var client);
        // If the client cannot be created, its status and errors are returned as they are, before
        // any settings are read or any search runs.
        if (client_result.Status != StatusCodes.Succeeded)
          return new LookupValuesResult(client_result.Status, client_result.Errors);

        // The using declaration disposes the client on every exit from the try block, including
        // exits caused by a thrown search error.
        using var objectiveClient = client;

        var object_type = lookup_settings[OBJECT_TYPE].Value;
        var metadata_query = lookup_settings[METADATA_QUERY].Value;
        var display_format = lookup_settings[DISPLAY_FORMAT].Value;
        var value_format = lookup_settings[VALUE_FORMAT].Value;
        var limit = lookup_settings[SEARCH_RESULT_LIMIT].ValueAsInt32();

        var searchOptions = await new SearchOptionsBuilder(context.Logger, client)
          .SetObjectTypes([object_type])
          .SetMetadataQuery(metadata_query)
          .SetMaxResults(limit)
          .BuildAsync()
          .ConfigureAwait(false);

        // WithCancellation passes the token into the async enumeration below, so cancelling stops
        // page fetching between pages.
        var searchResults = client.AdvancedSearch.PostPaginatedAsync(searchOptions, 50)
              .WithCancellation(cancellation_token);

        var resultsList = new List<LookupValue>();
        await foreach (var page in searchResults.ConfigureAwait(false))
        {
          // A page without content or hits is skipped and does not end the loop, so later pages
          // are still read.
          if (page.Content?.Hits == null)
            continue;

          foreach (var hit in page.Content.Hits)
          {
            var objectProperty = hit.Result;
            // A new pair of handlers is built for each hit and bound to that hit's id, so
            // placeholders in both formats resolve against that object alone.
            var placeholderHandlers = new IPlaceholderHandler[]
            {
                new ObjectPropertyPlaceholderHandler(context.Logger, client, objectProperty.Id),
                new CatalogueFieldPlaceholderHandler(context.Logger, client, objectProperty.Id)
            };

            var placeholderReplacer = new ObjectPropertyPlaceholderReplacer(context.Logger, placeholderHandlers);

            // Each hit adds exactly one entry, with the same replacer applied first to the display
            // format and then to the value format.
            resultsList.Add(new LookupValue
            {
              Name = placeholderReplacer.Replace(display_format),
              Value = placeholderReplacer.Replace(value_format)
            });
          }
        }

        // Finding no results still returns Succeeded, with an empty array and an informational log
        // entry.
        if (!resultsList.Any())
        {
          context.Logger.LogInformation("No results found");
          return new LookupValuesResult(StatusCodes.Succeeded, Array.Empty<LookupValue>());
        }

        return new LookupValuesResult(StatusCodes.Succeeded, resultsList);
      }
      catch (Exception ex)
      {
        // The full exception is logged, but only its message goes back to the caller. An
        // OperationCanceledException from cancellation also ends up here.
        context.Logger.LogWarning(ex, ex.ToString());

        return new LookupValuesResult(StatusCodes.Error, ex.Message);
      }
    }
  }
}
