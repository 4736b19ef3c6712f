// Stand-in for the VelviNix Financials client library's search clients (not served). Both connection kinds (Business
// View and Data Model) send each search as JSON over HTTP to the service URL the connector is given:
//   POST {service}/{businessview|datamodel}/{record type}/search  {"endpoint", "expression", "page", "pageSize"}
// and read a page {"totalCount", "items": [...]}; each item is handed back as the record interface 119 declares,
// reading and writing the item's JSON properties. A refused or failed call throws HttpRequestException.
using System.Net.Http.Json;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.Extensions.Logging;
using VelviNix.FinancialsApis.MessageHandlers;
using VelviNix.FinancialsApis.Search;
using VelviNix.FinancialsApis.Search.SearchFields;

namespace VelviNix.FinancialsApis
{
    public abstract class FinancialsClient : IFinancialsClient, IDisposable
    {
        private const int DEFAULT_PAGE_SIZE = 100;
        private readonly HttpClient _httpClient;
        private readonly string _kind;
        private readonly ILogger _logger;

        protected FinancialsClient(string kind, Uri service_url, AuthenticationHandler authentication_handler, ILogger? logger)
        {
            _kind = kind;
            _logger = logger ?? Microsoft.Extensions.Logging.Abstractions.NullLogger.Instance;
            _httpClient = new HttpClient(authentication_handler) { BaseAddress = service_url };
        }

        private IApiCollection<T> Search<T, TField>(string record_type, ISearchElement<TField>? expression, RequestOptions? options, CancellationToken cancellation_token)
        {
            int page_size = options?.PageSize is > 0 ? options.PageSize : DEFAULT_PAGE_SIZE;
            return new ApiCollection<T>(async (page, token) =>
            {
                var body = new JsonObject
                {
                    ["endpoint"] = options?.ApiEndpointSuffix,
                    ["expression"] = SearchExpressionJson.Write(expression),
                    ["page"] = page,
                    ["pageSize"] = page_size,
                };
                _logger.LogDebug("POST {Kind}/{RecordType}/search page {Page}", _kind, record_type, page);
                using var response = await _httpClient.PostAsJsonAsync($"{_kind}/{record_type}/search", body, token).ConfigureAwait(false);
                response.EnsureSuccessStatusCode();
                var result = await response.Content.ReadFromJsonAsync<JsonObject>(token).ConfigureAwait(false) ?? new JsonObject();
                var items = (result["items"] as JsonArray ?? []).OfType<JsonObject>().Select(JsonRecord.Create<T>).ToList();
                return ((int?)result["totalCount"] ?? items.Count, items);
            }, page_size, cancellation_token);
        }

        public IApiCollection<IContractDetails> SearchContractListAsync(ISearchElement<ContractSearchFields> search_expression, RequestOptions? options = null, CancellationToken cancellationToken = default) =>
            Search<IContractDetails, ContractSearchFields>("contracts", search_expression, options, cancellationToken);

        public IApiCollection<IContractClaimDetails> SearchContractClaimListAsync(ISearchElement<ContractClaimSearchFields> search_expression, RequestOptions? options = null, CancellationToken cancellationToken = default) =>
            Search<IContractClaimDetails, ContractClaimSearchFields>("contractclaims", search_expression, options, cancellationToken);

        public IApiCollection<IContractPartyDetails> SearchContractPartyListAsync(ISearchElement<ContractPartySearchFields> search_expression, RequestOptions? options = null, CancellationToken cancellationToken = default) =>
            Search<IContractPartyDetails, ContractPartySearchFields>("contractparties", search_expression, options, cancellationToken);

        public IApiCollection<IContractScheduleDetails> SearchContractScheduleListAsync(ISearchElement<ContractScheduleSearchFields> search_expression, RequestOptions? options = null, CancellationToken cancellationToken = default) =>
            Search<IContractScheduleDetails, ContractScheduleSearchFields>("contractschedules", search_expression, options, cancellationToken);

        public IApiCollection<IContractScheduleLineDetails> SearchContractScheduleLineListAsync(ISearchElement<ContractScheduleLineSearchFields> search_expression, RequestOptions? options = null, CancellationToken cancellationToken = default) =>
            Search<IContractScheduleLineDetails, ContractScheduleLineSearchFields>("contractschedulelines", search_expression, options, cancellationToken);

        public IApiCollection<IPurchaseInvoiceDetails> SearchPurchaseInvoiceListAsync(ISearchElement<PurchaseInvoiceSearchFields> search_expression, RequestOptions? options = null, CancellationToken cancellation_token = default) =>
            Search<IPurchaseInvoiceDetails, PurchaseInvoiceSearchFields>("purchaseinvoices", search_expression, options, cancellation_token);

        public IApiCollection<IPurchaseOrderDissectionDetails> SearchPurchaseOrderDissectionListAsync(ISearchElement<PurchaseOrderDissectionSearchFields> search_expression, RequestOptions? options = null, CancellationToken cancellation_token = default) =>
            Search<IPurchaseOrderDissectionDetails, PurchaseOrderDissectionSearchFields>("purchaseorderdissections", search_expression, options, cancellation_token);

        public IApiCollection<IPurchaseOrderDetails> SearchPurchaseOrderListAsync(ISearchElement<PurchaseOrderSearchFields> search_expression, RequestOptions? options = null, CancellationToken cancellation_token = default) =>
            Search<IPurchaseOrderDetails, PurchaseOrderSearchFields>("purchaseorders", search_expression, options, cancellation_token);

        public IApiCollection<IPurchaseOrderDetailsCI> SearchPurchaseOrderListCIAsync(ISearchElement<PurchaseOrderCISearchFields> search_expression, RequestOptions? options = null, CancellationToken cancellation_token = default) =>
            Search<IPurchaseOrderDetailsCI, PurchaseOrderCISearchFields>("purchaseordersci", search_expression, options, cancellation_token);

        public IApiCollection<IComponentChartDetails> SearchComponentChartListAsync(ISearchElement<ComponentChartSearchFields> search_expression, RequestOptions? options = null, CancellationToken cancellation_token = default) =>
            Search<IComponentChartDetails, ComponentChartSearchFields>("componentcharts", search_expression, options, cancellation_token);

        public IApiCollection<IChartAccountDetails> SearchSupplierListAsync(ISearchElement<SupplierSearchFields> search_expression, RequestOptions? options = null, CancellationToken cancellation_token = default) =>
            Search<IChartAccountDetails, SupplierSearchFields>("suppliers", search_expression, options, cancellation_token);

        public IApiCollection<IGoodsReceiptDetails> SearchGoodsReceiptListAsync(ISearchElement<GoodsReceiptSearchFields> search_expression, RequestOptions? options = null, CancellationToken cancellation_token = default) =>
            Search<IGoodsReceiptDetails, GoodsReceiptSearchFields>("goodsreceipts", search_expression, options, cancellation_token);

        public IApiCollection<IGoodsReceiptDetailsCI> SearchGoodsReceiptListCIAsync(ISearchElement<GoodsReceiptCISearchFields> search_expression, RequestOptions? options = null, CancellationToken cancellation_token = default) =>
            Search<IGoodsReceiptDetailsCI, GoodsReceiptCISearchFields>("goodsreceiptsci", search_expression, options, cancellation_token);

        public IApiCollection<IWorkTaskDetails> SearchTaskListAsync(ISearchElement<WorkTaskSearchFields> search_expression, RequestOptions? options = null, CancellationToken cancellation_token = default) =>
            Search<IWorkTaskDetails, WorkTaskSearchFields>("tasks", search_expression, options, cancellation_token);

        public IApiCollection<IUserDetails> SearchUserListAsync(ISearchElement<UserSearchFields> search_params, RequestOptions? options = null, CancellationToken cancellation_token = default) =>
            Search<IUserDetails, UserSearchFields>("users", search_params, options, cancellation_token);

        public IApiCollection<ISelectionCodeDetail> SearchSelectionCodesAsync(ISearchElement<SelectionCodeSearchFields> search_expression, RequestOptions? options = null, CancellationToken cancellation_token = default) =>
            Search<ISelectionCodeDetail, SelectionCodeSearchFields>("selectioncodes", search_expression, options, cancellation_token);

        public void Dispose() => _httpClient.Dispose();
    }

    /// <summary>A record that carries properties beyond its interface's (096's search window shows them as columns).</summary>
    public interface IAdditionalProperties
    {
        IReadOnlyDictionary<string, object?>? AdditionalProperties { get; }
    }

    /// <summary>A search's result, read from the service a page at a time.</summary>
    internal sealed class ApiCollection<T>(Func<int, CancellationToken, Task<(int Total, List<T> Items)>> read_page, int page_size, CancellationToken default_token) : IApiCollection<T>
    {
        private int _page;

        public int TotalCount { get; private set; }

        public IReadOnlyList<T> Items { get; private set; } = [];

        public async Task<bool> GetFirstPageAsync(CancellationToken cancellation_token = default)
        {
            _page = 0;
            return await GetNextPageAsync(cancellation_token).ConfigureAwait(false);
        }

        public async Task<bool> GetNextPageAsync(CancellationToken cancellation_token = default)
        {
            var token = cancellation_token.CanBeCanceled ? cancellation_token : default_token;
            if (_page > 0 && _page * page_size >= TotalCount)
            {
                Items = [];
                return false;
            }
            _page++;
            (TotalCount, var items) = await read_page(_page, token).ConfigureAwait(false);
            Items = items;
            return items.Count > 0;
        }

        public Task<List<T>> ToListAsync(CancellationToken cancellation_token = default) => ToListAsync(int.MaxValue, cancellation_token);

        public async Task<List<T>> ToListAsync(int limit, CancellationToken cancellation_token = default)
        {
            var all = new List<T>();
            for (bool more = await GetFirstPageAsync(cancellation_token).ConfigureAwait(false); more && all.Count < limit;
                 more = await GetNextPageAsync(cancellation_token).ConfigureAwait(false))
            {
                all.AddRange(Items.Take(limit - all.Count));
            }
            return all;
        }
    }

    /// <summary>A search expression as the service reads it: {"field","operator","value"} or {"and"|"or": [...]}.</summary>
    internal static class SearchExpressionJson
    {
        public static JsonNode? Write<TField>(ISearchElement<TField>? element) => element switch
        {
            null => null,
            SearchCondition<TField> condition => new JsonObject
            {
                ["field"] = FieldName(condition.Field), ["operator"] = Operator(condition.Operator), ["value"] = condition.Value,
            },
            AndSearchGrouping<TField> and => new JsonObject { ["and"] = new JsonArray(and.Elements.Select(Write).ToArray()) },
            OrSearchGrouping<TField> or => new JsonObject { ["or"] = new JsonArray(or.Elements.Select(Write).ToArray()) },
            _ => throw new NotSupportedException($"Search element {element.GetType().Name} is not supported"),
        };

        /// <summary>The field's name as the API declares it: the first enum member of its value (the later ones are other names for it).</summary>
        private static string? FieldName<TField>(TField field) =>
            field is null ? null
            : typeof(TField).IsEnum
                ? typeof(TField).GetFields(BindingFlags.Public | BindingFlags.Static).First(member => Equals(member.GetValue(null), field)).Name
                : field.ToString();

        private static string Operator(SearchOperators search_operator) => search_operator switch
        {
            SearchOperators.Equals => "Equals",
            SearchOperators.NotEquals => "NotEquals",
            SearchOperators.Contains => "Contains",
            SearchOperators.StartsWith => "StartsWith",
            SearchOperators.EndsWith => "EndsWith",
            _ => throw new NotSupportedException($"Search operator {search_operator} is not supported"),
        };
    }

    /// <summary>A record interface over the item's JSON: each property reads and writes the member of its name.</summary>
    public class JsonRecord : DispatchProxy
    {
        private JsonObject _json = new();

        public static T Create<T>(JsonObject json)
        {
            var record = DispatchProxy.Create<T, JsonRecord>();
            ((JsonRecord)(object)record!)._json = json;
            return record;
        }

        protected override object? Invoke(MethodInfo? method, object?[]? args)
        {
            string name = method!.Name;
            if (name.StartsWith("get_", StringComparison.Ordinal))
            {
                var node = Find(name[4..]);
                var type = method.ReturnType;
                if (node is null)
                {
                    return type.IsValueType && Nullable.GetUnderlyingType(type) is null ? Activator.CreateInstance(type) : null;
                }
                if (type == typeof(object))
                {
                    return node.GetValueKind() switch
                    {
                        JsonValueKind.String => (string?)node,
                        JsonValueKind.Number => (decimal)node,
                        JsonValueKind.True or JsonValueKind.False => (bool)node,
                        _ => node.ToJsonString(),
                    };
                }
                return node.Deserialize(type, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
            }
            if (name.StartsWith("set_", StringComparison.Ordinal))
            {
                var key = _json.Select(p => p.Key).FirstOrDefault(k => string.Equals(k, name[4..], StringComparison.OrdinalIgnoreCase)) ?? name[4..];
                _json[key] = JsonSerializer.SerializeToNode(args![0]);
                return null;
            }
            throw new NotSupportedException(name);
        }

        private JsonNode? Find(string property) =>
            _json.FirstOrDefault(p => string.Equals(p.Key, property, StringComparison.OrdinalIgnoreCase)).Value;
    }
}

namespace VelviNix.FinancialsApis.BusinessView
{
    /// <summary>Searches through the Business View API (the service's "businessview" resources).</summary>
    public class BusinessViewFinancialsClient(Uri service_url, AuthenticationHandler authentication_handler, ILogger? logger = null)
        : FinancialsClient("businessview", service_url, authentication_handler, logger);
}

namespace VelviNix.FinancialsApis.DataModel
{
    /// <summary>Searches through the Data Model API (the service's "datamodel" resources).</summary>
    public class DataModelFinancialsClient(Uri service_url, AuthenticationHandler authentication_handler, ILogger? logger = null)
        : FinancialsClient("datamodel", service_url, authentication_handler, logger);
}
