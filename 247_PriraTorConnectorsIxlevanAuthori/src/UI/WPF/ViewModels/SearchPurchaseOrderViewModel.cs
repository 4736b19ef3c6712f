/*
 * Configures the purchase order header search over AvailablePurchaseOrderTotalsData. It shows
 * eight result columns of IDs, description and order and outstanding totals, and offers four
 * searchable fields.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixlevan.Authority.Purchases.WebApi;

namespace PriraTor.Connectors.IxlevanAuthority.UI.WPF.ViewModels
{
    /// <summary>
    /// Manages the search for purchase order header records.
    /// </summary>
    internal class SearchPurchaseOrderViewModel : SearchWindowViewModel<AvailablePurchaseOrderTotalsData>
    {
        /// <summary>
        /// Fills only the title, columns and fields; selection, operators and results start at the
        /// base defaults.
        /// </summary>
        public SearchPurchaseOrderViewModel()
        {
            WindowTitle = "Search for Purchase Order";

            // All five money columns are display-only.
            DisplayMembers = new ObservableCollection<DisplayMember>
            {
                new(nameof(AvailablePurchaseOrderTotalsData.OrderId), "Order ID"),
                new(nameof(AvailablePurchaseOrderTotalsData.CreditorId), "Creditor ID"),
                new(nameof(AvailablePurchaseOrderTotalsData.Description), "Description"),
                new(nameof(AvailablePurchaseOrderTotalsData.OrderTotalGstInclusive), "Total Amount (inc. GST)"),
                new(nameof(AvailablePurchaseOrderTotalsData.OrderGst), "GST Amount"),
                new(nameof(AvailablePurchaseOrderTotalsData.OutstandingValueGstInclusive), "Amount Outstanding (inc. GST)"),
                new(nameof(AvailablePurchaseOrderTotalsData.OutstandingValueGstExclusive), "Amount Outstanding (exc. GST)"),
                new(nameof(AvailablePurchaseOrderTotalsData.OutstandingGst), "GST Outstanding"),
            };

            // Category Code can be searched but has no result column, so a match on it is not
            // visible in the grid. Creditor ID, Category Code and Order ID take whole-number terms
            // tested for equality, and Description takes the three text matches.
            SearchFields = new List<SearchField>
            {
                new(nameof(AvailablePurchaseOrderTotalsData.CreditorId), "Creditor ID", FieldDataTypes.Integer),
                new(nameof(AvailablePurchaseOrderTotalsData.CategoryCode), "Category Code", FieldDataTypes.Integer),
                new(nameof(AvailablePurchaseOrderTotalsData.Description), "Description", FieldDataTypes.String),
                new(nameof(AvailablePurchaseOrderTotalsData.OrderId), "Order ID", FieldDataTypes.Integer),
            };
        }
    }
}
