/*
 * Turns a search request into an OData query and runs it through an injected search handler,
 * reporting any failure as an error result instead of throwing. SearchAction defines no search
 * fields of its own. The handler supplies the field map, the search types and the API call.
 * SearchAction reads the result limit, gets an API client from the client factory and builds the
 * query text. QueryConvert maps each usable filter to an OData comparison or string function,
 * joins them with the query's And or Or operator, and caps the result count with MaxResults.
 */
using Ixlevan.Authority.Purchases.WebApi;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Core.Authentications;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using Microsoft.Extensions.Logging;
using System.Linq;
using StatusCodes = PriraTor.Connectors.Sdk.Service.StatusCodes;


namespace PriraTor.Connectors.IxlevanAuthority.Purchases.Service.Actions
{
    internal class SearchAction : ISearch
    {
        #region Constants

        /// <summary>
        /// Key of the text setting that limits results; SettingDefinitions registers it and
        /// LoadSearchSettings reads it back, so both must use this same key.
        /// </summary>
        public const string MAX_RESULTS = "MaxResults";

        #endregion

        #region Constructors

        public SearchAction(IClientFactory client_factory, ISearchHandler search_handler)
        {
            _clientFactory = client_factory;
            _searchHandler = search_handler;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Registers the MaxResults setting as a numbers-only text box whose default text is 200,
        /// the same value LoadSearchSettings passes as its default.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings search_settings)
        {
            search_settings.AddTextSetting( MAX_RESULTS, "Max Results", "Specify the maximum number of results that search can return", TextBoxValidations.NumbersOnly, "200");
            return true;
        }

        /// <summary>
        /// Passes straight through, so the handler alone decides which search types and fields are
        /// offered.
        /// </summary>
        public Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings search_settings, CancellationToken cancellation_token)
        {
            return _searchHandler.GetSearchTypesAsync( context, connection_settings, client_authorisation, search_settings, cancellation_token );
        }

        /// <summary>
        /// Settings are read first, then an API client is created, then the query is built from the
        /// handler's field map, and only then is the handler called.
        /// </summary>
        public async Task<SearchNodesResult> SearchNodesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings search_settings, SearchQuery search_query, string? parent_id, CancellationToken cancellation_token)
        {
            try
            {
                var settings = LoadSearchSettings( search_settings );

                var (status, message) = _clientFactory.CreateApiClient<AccountsPayableOcrClient>( context, connection_settings, client_authorisation, out var api_client );
                // A non-Ok status from the factory is returned as the result, and no query is
                // built or sent.
                if ( status != StatusCodes.Ok )
                    return new SearchNodesResult(status, message);

                // Only fields the handler lists in NodeProperties can reach the filter.
                var odata_query = QueryConvert( settings, search_query, _searchHandler.NodeProperties );

                return await _searchHandler.SearchNodesAsync(context, api_client, settings, odata_query, cancellation_token).ConfigureAwait(false);
            }
            catch ( AggregateException ex )
            {
                // Flatten unwraps nested AggregateExceptions, so the logged and reported exception
                // is the first underlying one rather than the wrapper.
                var inner = ex.Flatten().InnerException;
                context.Logger.LogWarning( inner, inner.ToString() );
                return new SearchNodesResult( StatusCodes.Error, inner.Message );
            }
            catch ( SwaggerException ex )
            {
                context.Logger.LogWarning(ex, ex.ToString());
                // Exceptions of this type carry the API response, which is appended to the message
                // so that API-side failures reach the caller.
                return new SearchNodesResult( StatusCodes.Error, $"{nameof(SearchNodesAsync)} Ex: {ex.Message}\nResponse={ex.Response}" );
            }
            catch ( Exception ex )
            {
                context.Logger.LogWarning( ex, ex.ToString() );
                return new SearchNodesResult( StatusCodes.Error, ex.Message );
            }
        }

        private SearchSettings LoadSearchSettings(ISettings action_settings)
        {
            // 200 is passed to ValueAsInt32 as the default for the MaxResults setting.
            return new SearchSettings
            {
                MaxResults = action_settings[MAX_RESULTS].ValueAsInt32( 200 )
            };
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Or stays Or, and every other value, And included, becomes And.
        /// </summary>
        public static OData.LogicalOperators ConvertBooleanOperator(LogicalOperators operators)
        {
            switch (operators)
            {
                case LogicalOperators.Or:
                    return OData.LogicalOperators.Or;

                case LogicalOperators.And:
                default:
                    return OData.LogicalOperators.And;
            }
        }

        /// <summary>
        /// String fields get STRING_OPERATORS; every other type, Boolean and dates included, gets
        /// NUMBER_OPERATORS.
        /// </summary>
        public static FilterOperators[] GetFiltersFromType(NodePropertyTypes node_type)
        {
            switch (node_type)
            {

                case NodePropertyTypes.String:
                {
                    return STRING_OPERATORS;

                }

                default:
                {
                    return NUMBER_OPERATORS;

                }

            }
        }

        /// <summary>
        /// Keeps a filter only if its field is in node_properties and its value is non-empty, and,
        /// for typed fields, only if the value parses. Kept filters are joined by the query's
        /// combinator. For example, an And query with CreditorName contains "Co" and CreditorId
        /// equals "42" writes a not-null check and a contains call on CreditorName, then And, then
        /// CreditorId compared to the int 42.
        /// </summary>
        public static OData.ODataQuery QueryConvert( SearchSettings settings, SearchQuery search_query, Dictionary<string, NodeProperty> node_properties)
        {
            // The combinator is placed before every filter except the first one written. It keys
            // off whether anything has been written yet, not off the loop index.
            void PrependCombinator( int p, OData.FilterExpressionWriter filter_exp, OData.LogicalOperators combinator)
            {
                // If the first filter is skipped, the next accepted filter gets no leading
                // operator. For example, with filters [unknown, "x"], "x" is written first
                // with nothing before it.
                if ( !string.IsNullOrEmpty( filter_exp.Text ) )
                    filter_exp.WriteLogicalOperator( combinator );
            }

            // Top is always set from MaxResults, even when no filter is written.
            var odata_query = new OData.ODataQuery()
            {
                Top = settings.MaxResults
            };

            var filter_exp = new OData.FilterExpressionWriter();

            // This one combinator joins every pair of written filters; the filters' own operators
            // do not change it.
            var combinator = ConvertBooleanOperator( search_query.Operator );

            for ( int i = 0, u = search_query?.Filters?.Count ?? 0; i < u; i++)
            {
                var filter = search_query.Filters[ i ];

                // A null node_properties or an unknown field id skips the filter. Otherwise the
                // field id is written unchanged as the OData property name, so map keys must match
                // the API's property names.
                if ( node_properties?.ContainsKey( filter.FieldId ) != true )
                    continue;

                var node_property = node_properties[ filter.FieldId ];

                if ( string.IsNullOrEmpty( filter.Value ) )
                    continue;

                switch ( filter.Operator )
                {

                    // Each string function is preceded by a not-null check joined with And, so a
                    // record whose field is null never reaches the function.
                    case FilterOperators.Contains:
                    {
                        PrependCombinator( i, filter_exp, combinator );
                        filter_exp.WritePropertyComparison( filter.FieldId, OData.LogicalOperators.NotEqual, null );
                        filter_exp.WriteLogicalOperator( OData.LogicalOperators.And );
                        filter_exp.WriteContains( filter.FieldId, filter.Value );
                        break;
                    }

                    case FilterOperators.StartsWith:
                    {
                        PrependCombinator( i, filter_exp, combinator );
                        filter_exp.WritePropertyComparison( filter.FieldId, OData.LogicalOperators.NotEqual, null );
                        filter_exp.WriteLogicalOperator( OData.LogicalOperators.And );
                        filter_exp.WriteStartsWith( filter.FieldId, filter.Value );
                        break;
                    }

                    case FilterOperators.EndsWith:
                    {
                        PrependCombinator( i, filter_exp, combinator );
                        filter_exp.WritePropertyComparison( filter.FieldId, OData.LogicalOperators.NotEqual, null );
                        filter_exp.WriteLogicalOperator( OData.LogicalOperators.And );
                        filter_exp.WriteEndsWith( filter.FieldId, filter.Value );
                        break;
                    }

                    // Every other operator, NotEquals and the ordering ones included, lands here
                    // and is written as an Equal comparison whose value type follows the field's
                    // property type.
                    default:
                    {
                        switch ( node_property.Type )
                        {
                            case NodePropertyTypes.Boolean:
                            {
                                // An unparsable boolean skips the filter; continue moves on to the
                                // next filter, not just out of the switch.
                                if ( !bool.TryParse( filter.Value, out bool value_bool ) )
                                    continue;
                                PrependCombinator( i, filter_exp, combinator );
                                filter_exp.WritePropertyComparison( filter.FieldId, OData.LogicalOperators.Equal, value_bool );
                                break;
                            }
                            case NodePropertyTypes.Int:
                            {
                                // Tries int, then long, then decimal, then double, and takes the
                                // first that parses. For example, "42" is written as an int,
                                // "3000000000" as a long, "1.5" as a decimal and "1e5" as a
                                // double. If none parses, nothing is written and the filter is
                                // dropped.
                                if ( int.TryParse( filter.Value, out var value_int ) )
                                {
                                    PrependCombinator( i, filter_exp, combinator );
                                    filter_exp.WritePropertyComparison( filter.FieldId, OData.LogicalOperators.Equal, value_int );
                                }else if( long.TryParse( filter.Value, out var value_long ) )
                                {
                                    PrependCombinator( i, filter_exp, combinator );
                                    filter_exp.WritePropertyComparison( filter.FieldId, OData.LogicalOperators.Equal, value_long );
                                }else if( decimal.TryParse( filter.Value, out var value_decimal ) )
                                {
                                    PrependCombinator( i, filter_exp, combinator );
                                    filter_exp.WritePropertyComparison( filter.FieldId, OData.LogicalOperators.Equal, value_decimal );
                                }else if( double.TryParse( filter.Value, out var value_double ) )
                                {
                                    PrependCombinator( i, filter_exp, combinator );
                                    filter_exp.WritePropertyComparison( filter.FieldId, OData.LogicalOperators.Equal, value_double );
                                }
                                break;
                            }
                            case NodePropertyTypes.Date:
                            case NodePropertyTypes.DateTime:
                            {
                                // An unparsable date skips the filter.
                                if ( !DateTime.TryParse( filter.Value, out var value_datetime ) )
                                    continue;
                                PrependCombinator( i, filter_exp, combinator );
                                filter_exp.WritePropertyComparison( filter.FieldId, OData.LogicalOperators.Equal, value_datetime );
                                break;
                            }

                            default:
                            {
                                PrependCombinator( i, filter_exp, combinator );
                                filter_exp.WritePropertyComparison( filter.FieldId, OData.LogicalOperators.Equal, filter.Value );
                                break;
                            }
                        }

                        break;
                    }
                }
            }

            // When every filter was skipped, Filter keeps its initial value.
            if ( !string.IsNullOrEmpty( filter_exp.Text ) )
                odata_query.Filter = filter_exp.Text;

            return odata_query;
        }

        #endregion

        #region Fields

        private readonly IClientFactory _clientFactory;
        private readonly ISearchHandler _searchHandler;

        public static readonly FilterOperators[] NUMBER_OPERATORS =
        {
            FilterOperators.Equals,
            FilterOperators.NotEquals,
            FilterOperators.GreaterThan,
            FilterOperators.LessThan,
            FilterOperators.GreaterThanOrEquals,
            FilterOperators.LessThanOrEquals,
        };

        /// <summary>
        /// String fields also offer Contains, StartsWith and EndsWith, the only operators
        /// QueryConvert writes as string function calls.
        /// </summary>
        public static readonly FilterOperators[] STRING_OPERATORS =
        {
            FilterOperators.Equals,
            FilterOperators.NotEquals,
            FilterOperators.LessThan,
            FilterOperators.GreaterThan,
            FilterOperators.LessThanOrEquals,
            FilterOperators.GreaterThanOrEquals,
            FilterOperators.Contains,
            FilterOperators.StartsWith,
            FilterOperators.EndsWith,
        };
        #endregion

        /// <summary>
        /// Per-call settings produced by LoadSearchSettings; the conversion below lets
        /// SearchNodesAsync pass them to the handler.
        /// </summary>
        public class SearchSettings
        {
            public int MaxResults { get; set; }

            // The handlers take the namespace's SearchSettings (SearchSettings.cs), a repeat of this one.
            public static implicit operator Actions.SearchSettings(SearchSettings settings) => new() { MaxResults = settings.MaxResults };
        }
    }
}
