/*
 * Sets up the search dialog for purchase orders: the window title, the result grid columns and the
 * fields the user can search on. Each name comes from nameof on the data type, so columns and
 * filters follow the property names, and a rename in that type changes them here too. The
 * presenter turns a dotted name into an OData path and picks operators from each field's data
 * type.
 */
using Ixlevan.AuthorityAltitude.WebApi.AccountsPayable;
using PriraTor.Connectors.AuthorityAltitude.UI.WPF.SortableGrid;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PriraTor.Connectors.AuthorityAltitude.UI.WPF.SimpleSearch;

internal class SearchPurchaseOrderViewModel : SimpleSearchViewModel<AvailablePurchaseOrderTotalsData>
{
    public SearchPurchaseOrderViewModel()
    {
        WindowTitle = "Search for Purchase Order";

        // Eight columns, amounts shown both with and without GST; only the display captions differ
        // from the property names.
        DisplayMembers = new ObservableCollection<DisplayMember>
        {
            new DisplayMember(nameof(AvailablePurchaseOrderTotalsData.OrderId), "Order ID"),
            new DisplayMember(nameof(AvailablePurchaseOrderTotalsData.CreditorId), "Creditor ID"),
            new DisplayMember(nameof(AvailablePurchaseOrderTotalsData.Description), "Description"),
            new DisplayMember(
                nameof(AvailablePurchaseOrderTotalsData.OrderTotalGstInclusive), "Total Amount (inc. GST)"),
            new DisplayMember(nameof(AvailablePurchaseOrderTotalsData.OrderGst), "GST Amount"),
            new DisplayMember(
                nameof(AvailablePurchaseOrderTotalsData.OutstandingValueGstInclusive),
                "Amount Outstanding (inc. GST)"),
            new DisplayMember(
                nameof(AvailablePurchaseOrderTotalsData.OutstandingValueGstExclusive),
                "Amount Outstanding (exc. GST)"),
            new DisplayMember(nameof(AvailablePurchaseOrderTotalsData.OutstandingGst), "GST Outstanding")
        };

        // Category Code can be searched on but has no column. The three Integer fields only get an
        // Equals operator, so their search term must parse as a whole number, while Description
        // gets the string operators.
        SearchFields = new List<SearchField>
        {
            new SearchField(nameof(AvailablePurchaseOrderTotalsData.CreditorId), "Creditor ID", FieldDataTypes.Integer),
            new SearchField(nameof(AvailablePurchaseOrderTotalsData.CategoryCode), "Category Code", FieldDataTypes.Integer),
            new SearchField(nameof(AvailablePurchaseOrderTotalsData.Description), "Description", FieldDataTypes.String),
            new SearchField(nameof(AvailablePurchaseOrderTotalsData.OrderId), "Order ID", FieldDataTypes.Integer)
        };
    }
}
