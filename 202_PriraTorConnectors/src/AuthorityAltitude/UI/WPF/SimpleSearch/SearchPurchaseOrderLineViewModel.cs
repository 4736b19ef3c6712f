/*
 * Configures the purchase order line search dialog for AvailablePurchaseOrderData rows. It sets
 * nine grid columns, including the outstanding amounts with and without GST, and four search
 * fields.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Ixlevan.AuthorityAltitude.WebApi.AccountsPayable;

using PriraTor.Connectors.AuthorityAltitude.UI.WPF.SortableGrid;

namespace PriraTor.Connectors.AuthorityAltitude.UI.WPF.SimpleSearch
{
     class SearchPurchaseOrderLineViewModel : SimpleSearchViewModel<AvailablePurchaseOrderData>
    {
        public SearchPurchaseOrderLineViewModel()
        {
            WindowTitle = "Search for Purchase Order Line";

            // Names must match AvailablePurchaseOrderData properties, because the grid uses them
            // as binding paths and sort property names.
            DisplayMembers = new ObservableCollection<DisplayMember>
            {
                new DisplayMember("CreditorId", "Creditor ID"),
                new DisplayMember("CategoryCode", "Category Code"),
                new DisplayMember("OrderId", "Order ID"),
                new DisplayMember("OrderLineId", "Order Line ID"),
                new DisplayMember("Description", "Description"),
                new DisplayMember("OutstandingValueGstInclusive", "Amount Outstanding (inc. GST)"),
                new DisplayMember("OutstandingValueGstExclusive", "Amount Outstanding (exc. GST)"),
                new DisplayMember("GstValue", "GST Amount"),
                new DisplayMember("DeliveryDocket", "Delivery Docket"),
            };

            // Only creditor, category, order id and description are searchable. OrderLineId, the
            // three amounts and DeliveryDocket appear only as columns. The three ids are typed
            // Integer, and Description is String.
            SearchFields = new List<SearchField>
            {
                new SearchField("CreditorId", "Creditor ID", FieldDataTypes.Integer),
                new SearchField("CategoryCode", "Category Code", FieldDataTypes.Integer),
                new SearchField("OrderId", "Order ID", FieldDataTypes.Integer),
                new SearchField("Description", "Description", FieldDataTypes.String),
            };
        }
    }
}
