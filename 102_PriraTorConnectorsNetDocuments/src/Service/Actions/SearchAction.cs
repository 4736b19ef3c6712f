/*
 * Runs connector searches by handing the work to an injected ISearchHandler. The action adds a
 * MaxResults setting to the handler's own settings and reads it back with a default of 200. That
 * limit is passed to the connector when it builds the client. Search types come straight from the
 * handler. Node searches also go through the handler and are wrapped into a SearchNodesResult,
 * with exceptions turned into status codes. QueryConvert turns an SDK filter query into a
 * SearchExpression made of one And or Or group.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using PriraTor.Connectors.NetDocuments.ApiClients;
using PriraTor.Connectors.NetDocuments.Common.Search;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Connectors.Sdk.Service;

using Microsoft.Extensions.Logging;

using SearchFilter = PriraTor.Connectors.Sdk.Service.Actions.Search.SearchFilter;
using FilterOperators = PriraTor.Connectors.Sdk.Service.Actions.Search.FilterOperators;

namespace PriraTor.Connectors.NetDocuments.Service.Actions;

/// <inheritdoc />
internal class SearchAction : Sdk.Service.Actions.ISearch
{
  private readonly Connector _connector;
  private readonly ISearchHandler _searchHandler;

  private const string MAX_RESULTS = "MaxResults";

  public SearchAction(Connector connector, ISearchHandler search_handler)
  {
    _connector = connector;
    _searchHandler = search_handler;
  }

  public bool SettingDefinitions(IContext context, ISettings search_settings)
  {
    // The default "200" here and the fallback of 200 in LoadSearchSettings should stay the same.
    search_settings.AddTextSetting(MAX_RESULTS, "Max Results", "Specify the maximum number of results that search can return", TextBoxValidations.Numeric, "200");
    // The handler appends its own settings after MaxResults, so both sets are defined together.
    _searchHandler.AppendSettingDefinitions(search_settings);
    return true;
  }

  private SearchSettings LoadSearchSettings(ISettings action_settings)
  {
    return new SearchSettings
    {
      MaxResults = action_settings[MAX_RESULTS].ValueAsInt32(200)
    };
  }

  /// <summary>
  /// Filters with a null or empty value are dropped, and the rest sit under a single And or Or. For
  /// example, filters A="x" and B="" under And give an AndSearchExpression over A alone. The result
  /// is null when Filters is null, when every value is empty, or when the operator is neither And
  /// nor Or, so callers must handle null.
  /// </summary>
  public static SearchExpression QueryConvert(Sdk.Service.Actions.Search.SearchQuery search_query)
  {
    SearchExpression search_expression = null;

    var statements = search_query.Filters?
      .Where(x => !string.IsNullOrEmpty(x.Value))
      .Select(x => new SearchStatement(x.FieldId, QueryConvert(x.Operator), x.Value))
      .ToArray();

    switch (search_query.Operator)
    {
      case Sdk.Service.Actions.Search.LogicalOperators.And:
      {
        if (statements != null && statements.Any())
        {
          search_expression = new AndSearchExpression(statements);
        }

        break;
      }
      case Sdk.Service.Actions.Search.LogicalOperators.Or:
      {
        if (statements != null && statements.Any())
        {
          search_expression = new OrSearchExpression(statements);
        }

        break;
      }
    }

    return search_expression;
  }

  public Task<Sdk.Service.Actions.Search.GetSearchTypesResult> GetSearchTypesAsync(IContext context, ISettings connection_settings, Authorisation.ClientAuthorisation client_authorisation, ISettings search_settings, CancellationToken cancellation_token)
  {
    return _searchHandler.GetSearchTypesAsync(context, connection_settings, client_authorisation, search_settings, cancellation_token);
  }

  public async Task<Sdk.Service.Actions.Search.SearchNodesResult> SearchNodesAsync(IContext context, ISettings connection_settings, Authorisation.ClientAuthorisation client_authorisation, ISettings search_settings, Sdk.Service.Actions.Search.SearchQuery search_query, string parent_id, CancellationToken cancellation_token)
  {
    try
    {
      var settings = LoadSearchSettings(search_settings);

      // Unlike the lookup action, this passes MaxResults to CreateClient, so the client is built
      // with the configured result limit.
      StatusCodes status_code = _connector.CreateClient(context, connection_settings, client_authorisation, out NetDocumentsClient client, out string error_message, settings.MaxResults);
      if (status_code != StatusCodes.OK)
      {
        return new Sdk.Service.Actions.Search.SearchNodesResult(status_code, error_message);
      }

     // The tuple's Item2 is returned unchanged when it is not null. Otherwise Item1 becomes the
     // nodes of an OK result, described by the handler's NodeProperties.
     var results = await _searchHandler.Search(context, client, search_settings, search_query, cancellation_token);
     return results.Item2 ?? new Sdk.Service.Actions.Search.SearchNodesResult(StatusCodes.OK, _searchHandler.NodeProperties, results.Item1);
    }
    catch(ApiException api_error)
    {
      // ApiException is caught before the general Exception, so the API's own status code is kept
      // instead of collapsing to INTERNAL_ERROR. A catch for the base type placed first would not
      // compile.
      context.Logger.LogWarning(api_error, api_error.Message);
      // Catches an API Responses
      return new Sdk.Service.Actions.Search.SearchNodesResult(api_error.GetServiceStatusCode(), api_error.Message);
    }
    catch (Exception e)
    {
      context.Logger.LogWarning(e, e.Message);
      return new Sdk.Service.Actions.Search.SearchNodesResult(StatusCodes.INTERNAL_ERROR, e.Message);
    }
  }

  /// <summary>
  /// Equals, StartsWith and EndsWith map one to one, and any other operator becomes Contains.
  /// </summary>
  internal static SearchOperatorTypes QueryConvert(FilterOperators filter_operators)
  {
    switch (filter_operators)
    {
      case FilterOperators.Equals:
        return SearchOperatorTypes.Equals;
      case FilterOperators.StartsWith:
        return SearchOperatorTypes.StartsWith;
      case FilterOperators.EndsWith:
        return SearchOperatorTypes.EndsWith;
    }

    return SearchOperatorTypes.Contains;
  }
}
