/*
 * Offers one "Record" search type to the connector SDK and runs its queries against the records
 * backend. SettingDefinitions registers the record type list and result cap, and SearchNodesAsync
 * later reads them back under the same keys. GetSearchTypesAsync advertises the fields and
 * operators that ConvertToSearchFilter translates into library filters. SearchNodesAsync gets a
 * connection from the injected factory, converts every query filter under one shared logical
 * operator, and runs the record search. It then turns each returned record into a node with Title
 * and RecordNumber properties. Once a connection has been obtained, it is released in a finally
 * block.
 */
namespace PriraTor.Connectors.TrimNet.Service.Actions;

using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Core.Authorisation;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using Microsoft.Extensions.Logging;

using System.Linq;


internal class RecordSearchProvider : ISearch
{
    
    /// <summary>
    /// Setting keys written in SettingDefinitions and read back in SearchNodesAsync, so both places
    /// must use the same strings.
    /// </summary>
    private const string RECORD_TYPE_FILTERS = "RecordTypeFilters";
    private const string MAX_RESULTS = "MaxResults";
    
    /// <summary>
    /// Hands out connections and takes them back; the constructor rejects null.
    /// </summary>
    private readonly IClientFactory _connector;

    public RecordSearchProvider(IClientFactory connector)
    {
        _connector = connector ?? throw new ArgumentNullException(nameof(connector));
    }

    /// <summary>
    /// A blank record type filter means no record type restriction. The max results value is
    /// checked as a number and defaults to "200".
    /// </summary>
    public bool SettingDefinitions(IContext context, ISettings search_settings)
    {
        search_settings.AddTextSetting(
            RECORD_TYPE_FILTERS,
            "Record Type Filters",
            "Enter the record type filters for this search (i.e. \"Document,Letter\"), or blank to not filter record types",
            TextBoxValidations.None,
            "");
        
        search_settings.AddTextSetting(
            MAX_RESULTS,
            "Max Results",
            "Specify the maximum number of results that search can return",
            TextBoxValidations.Number,
            "200");

        return true;
    }

    public async Task<GetSearchTypesResult> GetSearchTypesAsync(
        IContext context, 
        ISettings connection_settings, 
        ClientAuthorisation client_authorisation, 
        ISettings search_settings, 
        CancellationToken cancellation_token)
    {
        // Each field id below must match a SearchFieldNames constant, because
        // ConvertToSearchFilter branches on those ids.
        var search_type = new SearchType("Record", "Record");

        search_type.Fields.Add(new SearchField(
            SearchFieldNames.Title, 
            "Title", 
            [FilterOperators.Contains],
            ""
            ));

        // Offered as Contains, but ConvertToSearchFilter sends it to the backend as a
        // ContainsWords filter on Title.
        search_type.Fields.Add(new SearchField(
            SearchFieldNames.TitleWord,
            "Title Word",
            [FilterOperators.Contains],
            ""
        ));

        search_type.Fields.Add(new SearchField(
            SearchFieldNames.Number,
            "Number",
            [FilterOperators.Equal],
            ""
        ));

        search_type.Fields.Add(new SearchField(
            SearchFieldNames.Uri,
            "URI",
            [FilterOperators.Equal],
            ""
        ));

        search_type.Fields.Add(new SearchField(
            SearchFieldNames.ExternalId,
            "External Id",
            [FilterOperators.Equal],
            ""
        ));

        search_type.Fields.Add(new SearchField(
            SearchFieldNames.Barcode,
            "Barcode",
            [FilterOperators.Equal],
            ""
        ));

        // Date fields allow only Equal, and their value text is passed to the backend unchanged.
        search_type.Fields.Add(new SearchField(
            SearchFieldNames.DateCreated,
            "Date Created",
            [FilterOperators.Equal],
            ""
        ));

        search_type.Fields.Add(new SearchField(
            SearchFieldNames.DateClosed,
            "Date Closed",
            [FilterOperators.Equal],
            ""
        ));

        var search_types = new List<SearchType> { search_type };

        return new GetSearchTypesResult(
            StatusCodes.OK, search_types);
    }

    public async Task<SearchNodesResult> SearchNodesAsync(
        IContext context,
        ISettings connection_settings,
        ClientAuthorisation client_authorisation,
        ISettings search_settings,
        SearchQuery search_query,
        string parent_id,
        CancellationToken cancellation_token)
    {
        // This return happens before the try block, so ReleaseConnection is not called when no
        // connection was obtained.
        if (!_connector.GetConnection(context, connection_settings, out var connection, out var error))
        {
            context.Logger.LogWarning($"Connect failed - {error}");
            return new SearchNodesResult(StatusCodes.NotConnected, error);
        }

        try
        {
            var recordsManager = connection.ClientProxy;

            // The 50 passed here is separate from the setting's declared default of 200.
            var maxResults = search_settings[MAX_RESULTS].ValueAsInt32(50);

            // A query has one operator, and every converted filter carries it. Any operator other
            // than And or Or falls back to OR.
            var logical_operator = search_query.Operator switch
            {
                LogicalOperators.And => Library.LogicalOperators.AND,
                LogicalOperators.Or => Library.LogicalOperators.OR,
                _ => Library.LogicalOperators.OR
            };            

            var filters = (from i in search_query.Filters 
                           select ConvertToSearchFilter(i, logical_operator)).ToList();
            
            // For example, "Document,,Letter" gives ["Document", "Letter"] because empty entries
            // are dropped. A null setting value gives a null array.
            var recordTypes = search_settings[RECORD_TYPE_FILTERS].Value?.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            if (recordsManager.SearchForRecords(recordTypes, filters, maxResults, out var records, out error))
            {
                // Column definitions whose ids match the keys that each node adds to its
                // Properties.
                var properties = new List<NodeProperty>(
                [
                    new("Title", "Title", NodePropertyTypes.String),
                    new("RecordNumber", "Record Number", NodePropertyTypes.String)
                ]);

                var nodes = records.Select(record =>
                {
                    // The node Id is the record number, not its URI.
                    var result = new SearchNode
                    {
                        Id = record.Number,
                        Name = record.Title,
                        IsContainer = record.IsContainer
                    };

                    result.Properties = new Dictionary<string, string>();
                    result.Properties.Add("Title", record.Title);
                    result.Properties.Add("RecordNumber", record.Number);                    

                    return result;
                });

                return new SearchNodesResult(StatusCodes.OK, properties, nodes);
            }

            // The backend search returned false, so its error text is passed back as
            // DataUnavailable.
            return new SearchNodesResult(StatusCodes.DataUnavailable, error);
        }
        catch (Exception ex)
        {
            // Any exception is logged in full and reported as DataUnavailable with only its
            // message.
            context.Logger.LogWarning(ex, ex.ToString());
            return new SearchNodesResult(StatusCodes.DataUnavailable, $"SearchNodesAsync Ex: {ex.Message}");
        }
        finally
        {
            _connector.ReleaseConnection(context, connection);
        }
    }

    /// <summary>
    /// Field ids shared by the advertised search fields and the filter conversion.
    /// </summary>
    private static class SearchFieldNames
    {
        public const string Title = "Title";
        public const string TitleWord = "TitleWord";
        public const string Number = "Number";
        public const string Uri = "URI";
        public const string ExternalId = "ExternalId";
        public const string Barcode = "Barcode";
        public const string DateCreated = "DateCreated";
        public const string DateClosed = "DateClosed";
    }   

    /// <summary>
    /// Builds one backend filter from one SDK filter, copying in the query-wide logical operator.
    /// </summary>
    private static Library.SearchFilter ConvertToSearchFilter(Sdk.Service.Actions.Search.SearchFilter source, Library.LogicalOperators logical_operator)
    {
        var result = new Library.SearchFilter
        {
            LogicalOperator = logical_operator
        };

        // TitleWord always becomes a ContainsWords filter on Title, whatever operator was sent,
        // and its value is not wrapped in wildcards.
        if (source.FieldId == SearchFieldNames.TitleWord)
        {
            result.Field = SearchFieldNames.Title;
            result.Operator = "ContainsWords";
            result.Value = source.Value;
        }
        else
        {
            result.Field = source.FieldId;

            // Only Equal and Contains set Operator and Value; other operators leave them as
            // constructed.
            switch(source.Operator)
            {
                case FilterOperators.Equal:
                    result.Operator = "Equals";
                    result.Value = source.Value;
                    break;
                case FilterOperators.Contains:
                    result.Operator = "Contains";
                    // For example, "abc" becomes "*abc*", and a null or empty value becomes "*",
                    // which matches anything.
                    result.Value = string.IsNullOrEmpty(source.Value) ? "*" : $"*{source.Value}*";
                    break;
            }
        }
               
        return result;
    }
}
