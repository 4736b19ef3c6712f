/*
 * Loads searchable object types, the searchable fields of a type and the search operators for a
 * field from EcmHttpClient, reading every page and keeping the result in memory. Each list is
 * fetched once and then served from its field, with fields and operators keyed by id; nothing is
 * evicted. A cancelled or failed fetch throws before anything is stored, so the next call fetches
 * again.
 */
#nullable enable

#region USING DIRECTIVES

using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.ObjectiveEcmApi;
using PriraTor.ObjectiveEcmApi.Models;
using PriraTor.ObjectiveEcmApi.Models.Responses;
using PriraTor.ObjectiveEcmApi.Params;
using Microsoft.Extensions.Logging;

#endregion


namespace PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Wpf.SearchObjects;

/// <summary>A simple cache for search definitions</summary>
internal sealed class SearchDefinitionsCache
{
    private readonly EcmHttpClient _client;
    private readonly ILogger _logger;

    /// <summary>
    /// Null means not loaded yet; an empty list is a loaded result and is reused.
    /// </summary>
    private IReadOnlyList<ResponseObjectType>? _objectTypes;
    private Dictionary<string, IReadOnlyList<ResponseFieldDefinition>>? _objectTypeFields;
    private Dictionary<string, IReadOnlyList<Operator>>? _searchOperators;

    public SearchDefinitionsCache(EcmHttpClient client, ILogger logger)
    {
        _client = client;
        _logger = logger;
    }

    public async Task<IReadOnlyList<ResponseObjectType>> GetTypeDefinitions(CancellationToken cancellation_token)
    {
        if(_objectTypes != null)
            return _objectTypes;

        var type_options = new ListTypeDefinitionsOptions
        {
            Searchable  = true,
        };

        var object_types = new List<ResponseObjectType>();

        // Requests pages of 50, skips pages with no content and joins the rest into one list.
        await foreach(var page in _client.ListTypeDefinitions(type_options, 50).ConfigureAwait(false).WithCancellation(cancellation_token))
        {
            if(page.Content != null)
                object_types.AddRange(page.Content);
        }

        _objectTypes = object_types;
        return _objectTypes;
    }

    public async Task<IReadOnlyList<ResponseFieldDefinition>> GetSearchFields(ResponseObjectType object_type, CancellationToken cancellation_token)
    {
        _objectTypeFields ??= new Dictionary<string, IReadOnlyList<ResponseFieldDefinition>>();

        // Keyed by object type id, so two type objects with the same id share one cached list.
        if(_objectTypeFields.ContainsKey(object_type.Id))
            return _objectTypeFields[object_type.Id];

        var options  = new ListFieldDefinitionsOptions
        {
            ApplicableTo = new[]
            {
                object_type.Id
            },
            Searchable   = true,
            SortBy       = "Name"
        };

        var search_fields = new List<ResponseFieldDefinition>();

        await foreach(var page in _client.FieldDefinitions(options, 100).ConfigureAwait(false).WithCancellation(cancellation_token))
        {
            if(page.Content != null)
                search_fields.AddRange(page.Content);
        }

        _objectTypeFields[object_type.Id] = search_fields;

        return search_fields;
    }

    public async Task<IReadOnlyList<Operator>> GetSeachOperators(ResponseFieldDefinition field_definition, CancellationToken cancellation_token)
    {
        _searchOperators ??= new Dictionary<string, IReadOnlyList<Operator>>();

        // Keyed by the id of the field's Definition, which is also sent as TypeId, so fields whose
        // Definition shares an id also share one cached operator list.
        if(_searchOperators.ContainsKey(field_definition.Definition.Id))
            return _searchOperators[field_definition.Definition.Id];

        var options  = new ListSearchOperatorsOptions
        {
            TypeId  = field_definition.Definition.Id,
            SortBy  = "Label"
        };

        var search_operators = new List<Operator>();

        await foreach(var page in _client.ListSearchOperators(options, 100).ConfigureAwait(false).WithCancellation(cancellation_token))
        {
            if(page.Content != null) 
                search_operators.AddRange(page.Content);
        }

        _searchOperators[field_definition.Definition.Id] = search_operators;

        return search_operators;
    }
}
