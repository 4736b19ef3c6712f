/*
 * Provides a search action over an ECM API: it declares three search settings, lists the
 * searchable object types with their fields and supported filter operators, and runs searches that
 * return nodes with properties. Both async methods create an API client from the factory, return
 * its status at once if creation fails, and dispose the client when the block ends. Each loads the
 * full list of search operators first: listing types uses it to decide which operators a field
 * offers, and searching uses it to turn operator labels into ids. An unauthorized ApiException
 * becomes Unauthorised, and any other exception becomes an action-specific error status.
 */
using System.Net;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.ObjectiveEcmApi;
using PriraTor.ObjectiveEcmApi.Extensions;
using PriraTor.ObjectiveEcmApi.Models;
using PriraTor.ObjectiveEcmApi.Params;
using PriraTor.ObjectiveEcmApi.Models.Responses;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Service.Actions;

/// <summary>
/// Holds no state besides the factory, so every call builds and disposes its own API client.
/// </summary>
internal class ObjectSearch(IApiClientFactory clientFactory) : ISearch
{
    private const string GLOBAL_FOLDER_ID = "fA0";
    /// <summary>
    /// Setting keys used both when declaring the settings and when reading them back through the
    /// settings indexer, so both sides must use these same constants.
    /// </summary>
    private const string PARENT_ID = "ParentId";
    private const string OBJECT_TYPES = "ObjectTypes";
    private const string MAX_RESULTS = "MaxResults";

    private readonly IApiClientFactory _clientFactory = clientFactory;

    /// <summary>
    /// Registers the three text settings and always returns true; the context argument is not used.
    /// </summary>
    public bool SettingDefinitions(IContext context, ISettings searchSettings)
    {
        searchSettings.AddTextSetting(
            PARENT_ID,
            "Parent Id",
            "Enter the id of the file or folder to search within",
            TextBoxValidations.None,
            "");

        // Read back in GetSearchTypesAsync as a comma-separated list, so each entry becomes one
        // search type.
        searchSettings.AddTextSetting(
            OBJECT_TYPES,
            "Object Types",
            "List of object types to search for (i.e. document,folder,file,eobject)",
            TextBoxValidations.None,
            "document,folder,file");
        
        // Read in SearchNodesAsync with Convert.ToInt32, where a non-numeric value throws
        // FormatException and ends in SearchNodeError.
        searchSettings.AddTextSetting(
            MAX_RESULTS,
            "Max Results",
            "Specify the maximum number of results that search can return",
            TextBoxValidations.NumericOnly,
            "200");

        return true;
    }

    public async Task<GetSearchTypesResult> GetSearchTypesAsync(
        IContext context,
        ISettings connectionSettings,
        ClientAuthorisation clientAuthorisation,
        ISettings searchSettings,
        CancellationToken cancellationToken)
    {
        try
        {
            // A non-Ok status from the factory is passed back unchanged along with its errors.
            var createApiClientResult = _clientFactory.CreateApiClient(context, connectionSettings, clientAuthorisation,
                out var apiClient);
            if (createApiClientResult.Status != StatusCodes.Ok)
            {
                return new GetSearchTypesResult(createApiClientResult.Status, createApiClientResult.Errors);
            }

            // Disposes the client on every exit from this block, including exceptions caught
            // below.
            using (apiClient)
            {
                // Splits on commas, drops blank entries and trims the rest, so "document, ,folder
                // " gives "document" and "folder"; a null setting yields null here, and duplicate
                // entries are kept.
                var objectTypes = searchSettings[OBJECT_TYPES].Value
                    ?.Split(',')
                    .Where(object_type => !string.IsNullOrWhiteSpace(object_type))
                    .Select(object_type => object_type.Trim());

                // Covers both a null setting and one holding only commas or spaces.
                if (objectTypes == null || !objectTypes.Any())
                {
                    // default to fixed object types for backwards compatibility
                    objectTypes = ["document", "folder", "file"];
                }

                // Get available operators
                var options = new ListSearchOperatorsOptions { SortBy = "name" };
                // Every page is gathered into one list before the type loop, because every field
                // is checked against all operators.
                var pageOfOperators = apiClient.ListSearchOperators(options, 500)
                    .WithCancellation(cancellationToken).ConfigureAwait(false);
                var operators = new List<Operator>();
                await foreach (var operatorsResult in pageOfOperators)
                {
                    operators.AddRange(operatorsResult.Content);
                }

                // Resolves each configured type name to a definition, whose Id and Name become the
                // search type's id and name.
                var typeRepository = new TypeDefinitionRepository(apiClient);
                var searchTypes = new List<Sdk.Service.Actions.Search.SearchType>();

                foreach (var objectType in objectTypes)
                {
                    var objectDef = await typeRepository.GetDefinitionByName(objectType).ConfigureAwait(false);
                
                    // These options do not depend on objectType, so each search type gets the same
                    // list of searchable fields.
                    var fieldOptions = new ListFieldDefinitionsOptions
                    {
                        SortBy = "name", Searchable = true
                    };
                    var pagesOfFields = apiClient.FieldDefinitions(fieldOptions, 200)
                        .WithCancellation(cancellationToken).ConfigureAwait(false);
                    
                    var searchFields = new List<SearchField>();
                    
                    await foreach (var pageOfFields in pagesOfFields)
                    {
                        foreach (var fieldDefinition in pageOfFields.Content)
                        {
                            // An operator applies to a field when its FieldType id equals the
                            // field's Definition id. Only the four labels below are mapped, and
                            // all other labels are ignored.
                            var operatorsForField = new List<FilterOperators>();

                            foreach (var op in operators)
                            {
                                if (op.FieldType.Id == fieldDefinition.Definition.Id)
                                {
                                    switch (op.Label)
                                    {
                                        case "begins":
                                            operatorsForField.Add(FilterOperators.Begins);
                                            break;
                                        case "contains":
                                            operatorsForField.Add(FilterOperators.Contains);
                                            break;
                                        case "ends":
                                            operatorsForField.Add(FilterOperators.Ends);
                                            break;
                                        case "is exactly":
                                            operatorsForField.Add(FilterOperators.IsExact);
                                            break;
                                    }
                                }
                            }

                            // Fields without any supported operator are left out, so they cannot
                            // be filtered on.
                            if (operatorsForField.Any())
                            {
                                searchFields.Add(new SearchField(fieldDefinition.Id, fieldDefinition.Name,
                                    operatorsForField));
                            }
                        }
                    }

                    // A type is added even when none of its fields qualified.
                    searchTypes.Add(new Sdk.Service.Actions.Search.SearchType(objectDef.Id, objectDef.Name, searchFields));
                }

                return new GetSearchTypesResult(StatusCodes.Ok, searchTypes);
            }
        }
        catch (ApiException ex) when (ex.StatusCode == HttpStatusCode.Unauthorized)
        {
            context.Logger.LogWarning(ex, ex.ToString());
            return new GetSearchTypesResult(StatusCodes.Unauthorised, ex.Message);
        }
        catch (Exception ex)
        {
            // Also catches cancellation and lookup failures, reporting them as GetSearchTypesError
            // with the exception message.
            context.Logger.LogWarning(ex, ex.ToString());
            return new GetSearchTypesResult(StatusCodes.GetSearchTypesError, ex.Message);
        }
    }

    /// <summary>
    /// The caller's nodeId wins. Only when it is null or empty and the ParentId setting is
    /// non-empty is the setting used. For example, null with setting "X" gives "X", and "A" gives
    /// "A" whatever the setting holds.
    /// </summary>
    private static string GetNodeIdIfBlank(IContext context, ISettings searchSettings, string nodeId)
    {
        if (string.IsNullOrEmpty(nodeId) && !string.IsNullOrEmpty(searchSettings[PARENT_ID].Value))
        {
            context.Logger.LogInformation("Using search Parent Id as parent id");
            return searchSettings[PARENT_ID].Value;
        }

        return nodeId;
    }

    public async Task<SearchNodesResult> SearchNodesAsync(
        IContext context,
        ISettings connectionSettings,
        ClientAuthorisation clientAuthorisation,
        ISettings searchSettings,
        SearchQuery searchQuery,
        string? parentId,
        CancellationToken cancellationToken)
    {
        try
        {
            var createApiClientResult = _clientFactory.CreateApiClient(context, connectionSettings, clientAuthorisation,
                out var apiClient);
            if (createApiClientResult.Status != StatusCodes.Ok)
            {
                return new SearchNodesResult(createApiClientResult.Status, createApiClientResult.Errors);
            }

            using (apiClient)
            {
                parentId = GetNodeIdIfBlank(context, searchSettings, parentId);
                // A null setting converts to 0 rather than throwing.
                var maxResults = Convert.ToInt32(searchSettings[MAX_RESULTS].Value);

                var catalogueRepository = new CatalogueRepository(apiClient);

                var typeRepository = new TypeDefinitionRepository(apiClient);
                // The type id is expected to be one of the ids returned by GetSearchTypesAsync.
                var objectType = await typeRepository.GetDefinitionById(searchQuery.TypeId).ConfigureAwait(false);

                // Get available operators
                var options = new ListSearchOperatorsOptions { SortBy = "name" };
                // The same operator list as in GetSearchTypesAsync is needed here to turn filter
                // labels into operator ids.
                var pageOfOperators = apiClient.ListSearchOperators(options, 500)
                    .WithCancellation(cancellationToken).ConfigureAwait(false);
                var operators = new List<Operator>();
                await foreach (var operators_result in pageOfOperators)
                {
                    operators.AddRange(operators_result.Content);
                }

                // Build search query
                var searchExpressions = new List<IExpression>();

                // The parent restriction is added only when a parent id is given or configured.
                if (!string.IsNullOrEmpty(parentId))
                {
                    searchExpressions.Add(CreateParentCondition(parentId));
                }

                // With no filters and no parent, AndExpressions yields null and the search is
                // limited only by object type.
                if (searchQuery.Filters.Any())
                {
                    searchExpressions.Add(ConvertSearchQueryToExpression(searchQuery, operators));
                }

                // Expanding "fields" is what fills the catalogue field values read further down.
                var searchOptions = await new SearchOptionsBuilder(context.Logger, apiClient)
                    .SetObjectTypes(new [] { objectType })
                    .SetMetadataQuery(AndExpressions(searchExpressions))
                    .SetExpandFields(["fields"])
                    .IncludeUnpublished()
                    .SetMaxResults(maxResults)
                    .BuildAsync()
                    .ConfigureAwait(false);

                // Results are streamed in pages of 50 and handled as each page arrives.
                var searchResultPages = apiClient.AdvancedSearch.PostPaginatedAsync(searchOptions, 50)
                    .WithCancellation(cancellationToken).ConfigureAwait(false);

                // Declares only the Title and ObjectId columns; FileNumber and catalogue
                // properties are added per node without being declared here.
                var nodeProperties = new List<NodeProperty>
                {
                    new("Title", "Title", NodePropertyTypes.String),
                    new("ObjectId", "Object Id", NodePropertyTypes.String)
                };

                var retSearchNodes = new SearchNodeList();

                await foreach (var searchResultPage in searchResultPages)
                {
                    // Pages with no content or no hits are skipped rather than treated as errors.
                    if (searchResultPage.Content?.Hits == null) continue;

                    foreach (var searchResult in searchResultPage.Content.Hits)
                    {
                        var metadata = searchResult.Result;
                        bool isFolder = metadata.IsFolder();
                        var parentRef = metadata.GetParent();

                        var name = metadata.GetName();

                        // The parent id and name are null when the object has no parent reference.
                        var node = retSearchNodes.Add(metadata.Id, name, isFolder, false, parentRef?.Id, parentRef?.GetName());
                        node.Properties = new Dictionary<string, string>();

                        // Title is added only for a non-empty name, while ObjectId below is always
                        // added.
                        if (!string.IsNullOrEmpty(name))
                        {
                            node.Properties.Add("Title", name);
                        }

                        // Only file objects carry a file number, and an empty one is left out.
                        if (metadata is ResponseFile metadataFile && !string.IsNullOrEmpty(metadataFile.FileNumber))
                        {
                            node.Properties.Add("FileNumber", metadataFile.FileNumber);
                        }
                        
                        node.Properties.Add("ObjectId", metadata.Id);

                        // Add catalogue fields
                        if (metadata is ResponseCatalogueableObject metadataCatalogueableObject &&
                            metadataCatalogueableObject.Fields != null)
                        {
                            foreach (var metadataCatalogue in metadataCatalogueableObject.Fields)
                            {
                                // The catalogue is loaded for each catalogue entry of each hit, so
                                // it can supply its name and field views for the keys below.
                                var catalogue = await catalogueRepository.GetCatalogueById(metadataCatalogue.Catalogue.Id).ConfigureAwait(false);

                                foreach (var field_value in metadataCatalogue.FieldValues)
                                {
                                    // Yields null when the catalogue has no view for this field,
                                    // and such values are skipped.
                                    var cat_field = catalogue.FieldViews?.FirstOrDefault(f => f.Field.Id == field_value.Field.Id);
                                    if (cat_field == null) continue;

                                    // Keys take the form "catalogue|field view", so catalogue
                                    // "Contract" with view "Amount" gives "Contract|Amount". Only
                                    // the first value is stored, or null if there is none. A
                                    // repeated key makes Dictionary.Add throw, which ends in
                                    // SearchNodeError.
                                    node.Properties.Add($"{catalogue.Name}|{cat_field!.Name}", field_value.Values?.FirstOrDefault()?.Value);
                                }
                            }
                        }
                    }
                }

                // An empty result is still returned as Ok, with only an information log.
                if (!retSearchNodes.Any())
                    context.Logger.LogInformation("No results found");

                return new SearchNodesResult(StatusCodes.Ok, nodeProperties, retSearchNodes);
            }
        }
        catch (ApiException ex) when (ex.StatusCode == HttpStatusCode.Unauthorized)
        {
            context.Logger.LogWarning(ex, ex.ToString());
            return new SearchNodesResult(StatusCodes.Unauthorised, ex.Message);
        }
        catch (Exception ex)
        {
            // Includes cancellation, an unknown operator label and unsupported logical or filter
            // operators, all reported as SearchNodeError.
            context.Logger.LogWarning(ex, ex.ToString());
            return new SearchNodesResult(StatusCodes.SearchNodeError, ex.Message);
        }
    }

    /// <summary>
    /// Returns null for no expressions and the lone expression for one. For two or more, as with a
    /// parent condition plus a filter conjunction, it wraps them in an "and" conjunction.
    /// </summary>
    private static IExpression? AndExpressions(IList<IExpression> expressions)
    {
        if (expressions.Count == 0)
        {
            return null;
        }

        if (expressions.Count == 1)
        {
            return expressions.First();
        }

        return new ExpressionConjunction()
        {
            Conjunction = "and",
            Expressions = expressions
        };
    }

    /// <summary>
    /// Builds a condition matching objects whose parent reference equals parentId. It uses fixed
    /// ids instead of the fetched operator list.
    /// </summary>
    private static ExpressionCondition CreateParentCondition(string parentId)
    {
        return new ExpressionCondition
        {
            Field = new ExpressionField
            {
                Id = "tsysA45" // hardcoded as this is the system field ID for the object's parent reference field
            },
            Operator = new Operator()
            {
                Id = "1", // Hardcoded to "is/in"
            },
            Value = new ExpressionValue()
            {
                Value = parentId
            }
        };
    }

    /// <summary>
    /// Every filter becomes one condition joined by the query's logical operator, so a single
    /// unmapped operator fails the whole search.
    /// </summary>
    private static ExpressionConjunction ConvertSearchQueryToExpression(SearchQuery searchQuery, IReadOnlyList<Operator> availableOperators)
    {
        return new ExpressionConjunction()
        {
            Conjunction = MapLogicalOperator(searchQuery.Operator),
            Expressions = searchQuery.Filters.Select(f => ConvertSearchFilterToCondition(f, availableOperators)).ToArray()
        };
    }

    /// <summary>
    /// Takes the first fetched operator whose label matches, whatever field type it belongs to, and
    /// uses only its id. If none matches, the exception reaches SearchNodesAsync's general catch.
    /// </summary>
    private static ExpressionCondition ConvertSearchFilterToCondition(SearchFilter searchFilter, IReadOnlyList<Operator> availableOperators)
    {
        var operatorLabel = MapFilterOperatorToLabel(searchFilter.Operator);
        var op = availableOperators.FirstOrDefault(o => o.Label == operatorLabel) ??
                 throw new Exception("Could not find operator '" + operatorLabel + "'");

        return new ExpressionCondition()
        {
            Field = new ExpressionField()
            {
                Id = searchFilter.FieldId
            },
            Operator = new Operator()
            {
                Id = op.Id
            },
            Value = new ExpressionValue()
            {
                Value = searchFilter.Value
            }
        };
    }

    /// <summary>
    /// Only And and Or are accepted; any other value throws ArgumentException.
    /// </summary>
    private static string MapLogicalOperator(LogicalOperators input)
    {
        return input switch
        {
            LogicalOperators.And => "and",
            LogicalOperators.Or => "or",
            _ => throw new ArgumentException($"Logical operator {input} is not supported")
        };
    }

    /// <summary>
    /// Reverses the label mapping in GetSearchTypesAsync, so the four label strings must stay
    /// identical in both places.
    /// </summary>
    private static string MapFilterOperatorToLabel(FilterOperators input)
    {
        return input switch
        {
            FilterOperators.Begins => "begins",
            FilterOperators.Contains => "contains",
            FilterOperators.Ends => "ends",
            FilterOperators.IsExact => "is exactly",
            _ => throw new ArgumentException($"Filter operator {input} is not supported")
        };
    }
}
