/*
 * Declares the search entry points of the financials client. Each method takes a search expression
 * typed by one SearchFields enum, an optional RequestOptions and a cancellation token, and returns
 * an IApiCollection of the matching details interface. Because the generic argument of
 * ISearchElement names the field enum, a field from one search cannot be passed to another search
 * at compile time.
 */
using System.Threading;
using VelviNix.FinancialsApis.Search;
using VelviNix.FinancialsApis.Search.SearchFields;

namespace VelviNix.FinancialsApis
{
    public interface IFinancialsClient
    {
        /// <summary>
        /// Options default to null and the token to default, which is CancellationToken.None, so
        /// both can be omitted.
        /// </summary>
        IApiCollection<IContractDetails> SearchContractListAsync(ISearchElement<ContractSearchFields> search_expression, RequestOptions? options = null, CancellationToken cancellationToken = default);

        IApiCollection<IContractClaimDetails> SearchContractClaimListAsync(ISearchElement<ContractClaimSearchFields> search_expression, RequestOptions? options = null, CancellationToken cancellationToken = default);

        IApiCollection<IContractPartyDetails> SearchContractPartyListAsync(ISearchElement<ContractPartySearchFields> search_expression, RequestOptions? options = null, CancellationToken cancellationToken = default);

        IApiCollection<IContractScheduleDetails> SearchContractScheduleListAsync(ISearchElement<ContractScheduleSearchFields> search_expression, RequestOptions? options = null, CancellationToken cancellationToken = default);

        IApiCollection<IContractScheduleLineDetails> SearchContractScheduleLineListAsync(ISearchElement<ContractScheduleLineSearchFields> search_expression, RequestOptions? options = null, CancellationToken cancellationToken = default);

        /// <summary>
        /// From here on the token parameter is spelled cancellation_token, not cancellationToken,
        /// so a caller using named arguments must match the spelling of the method it calls.
        /// </summary>
        IApiCollection<IPurchaseInvoiceDetails> SearchPurchaseInvoiceListAsync(ISearchElement<PurchaseInvoiceSearchFields> search_expression, RequestOptions? options = null, CancellationToken cancellation_token = default);

        IApiCollection<IPurchaseOrderDissectionDetails> SearchPurchaseOrderDissectionListAsync(ISearchElement<PurchaseOrderDissectionSearchFields> search_expression, RequestOptions? options = null, CancellationToken cancellation_token = default);

        IApiCollection<IPurchaseOrderDetails> SearchPurchaseOrderListAsync(ISearchElement<PurchaseOrderSearchFields> search_expression, RequestOptions? options = null, CancellationToken cancellation_token = default);

        /// <summary>
        /// The CI search pairs PurchaseOrderCISearchFields with IPurchaseOrderDetailsCI; its field
        /// enum and result type both differ from the plain purchase order search, so the two calls
        /// are not interchangeable.
        /// </summary>
        IApiCollection<IPurchaseOrderDetailsCI> SearchPurchaseOrderListCIAsync(ISearchElement<PurchaseOrderCISearchFields> search_expression, RequestOptions? options = null, CancellationToken cancellation_token = default);

        IApiCollection<IComponentChartDetails> SearchComponentChartListAsync(ISearchElement<ComponentChartSearchFields> search_expression, RequestOptions? options = null, CancellationToken cancellation_token = default);

        /// <summary>
        /// The supplier search is filtered by SupplierSearchFields but returns
        /// IChartAccountDetails, not a supplier-specific type.
        /// </summary>
        IApiCollection<IChartAccountDetails> SearchSupplierListAsync(ISearchElement<SupplierSearchFields> search_expression, RequestOptions? options = null, CancellationToken cancellation_token = default);

        IApiCollection<IGoodsReceiptDetails> SearchGoodsReceiptListAsync(ISearchElement<GoodsReceiptSearchFields> search_expression, RequestOptions? options = null, CancellationToken cancellation_token = default);

        IApiCollection<IGoodsReceiptDetailsCI> SearchGoodsReceiptListCIAsync(ISearchElement<GoodsReceiptCISearchFields> search_expression, RequestOptions? options = null, CancellationToken cancellation_token = default);

        IApiCollection<IWorkTaskDetails> SearchTaskListAsync(ISearchElement<WorkTaskSearchFields> search_expression, RequestOptions? options = null, CancellationToken cancellation_token = default);

        /// <summary>
        /// The expression parameter is named search_params here rather than search_expression,
        /// which matters only for named-argument calls.
        /// </summary>
        IApiCollection<IUserDetails> SearchUserListAsync(ISearchElement<UserSearchFields> search_params, RequestOptions? options = null, CancellationToken cancellation_token = default);

        IApiCollection<ISelectionCodeDetail> SearchSelectionCodesAsync(ISearchElement<SelectionCodeSearchFields> search_expression, RequestOptions? options = null, CancellationToken cancellation_token = default);
    }
}
