/*
 * Configures the purchase order line search over AvailablePurchaseOrderData with nine result
 * columns and four searchable fields.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixlevan.Authority.Purchases.WebApi;

namespace PriraTor.Connectors.IxlevanAuthority.UI.WPF.ViewModels
{
    internal class SearchPurchaseOrderLineViewModel : SearchWindowViewModel<AvailablePurchaseOrderData>
    {
        public SearchPurchaseOrderLineViewModel()
        {
            WindowTitle = "Search for Purchase Order Line";

            // Order Line ID, the outstanding and GST amounts and Delivery Docket appear only as
            // columns and cannot be searched.
            DisplayMembers = new ObservableCollection<DisplayMember>
            {
                new(nameof(AvailablePurchaseOrderData.CreditorId), "Creditor ID"),
                new(nameof(AvailablePurchaseOrderData.CategoryCode), "Category Code"),
                new(nameof(AvailablePurchaseOrderData.OrderId), "Order ID"),
                new(nameof(AvailablePurchaseOrderData.OrderLineId), "Order Line ID"),
                new(nameof(AvailablePurchaseOrderData.Description), "Description"),
                new(nameof(AvailablePurchaseOrderData.OutstandingValueGstInclusive), "Amount Outstanding (inc. GST)"),
                new(nameof(AvailablePurchaseOrderData.OutstandingValueGstExclusive), "Amount Outstanding (exc. GST)"),
                new(nameof(AvailablePurchaseOrderData.GstValue), "GST Amount"),
                new(nameof(AvailablePurchaseOrderData.DeliveryDocket), "Delivery Docket"),
            };

            // Creditor ID, Category Code and Order ID are Integer and use equality on a parsed
            // int; Description is the only String field. No field is preselected here, so the
            // operator list stays null until one is chosen.
            SearchFields = new List<SearchField>
            {
                new(nameof(AvailablePurchaseOrderData.CreditorId), "Creditor ID", FieldDataTypes.Integer),
                new(nameof(AvailablePurchaseOrderData.CategoryCode), "Category Code", FieldDataTypes.Integer),
                new(nameof(AvailablePurchaseOrderData.OrderId), "Order ID", FieldDataTypes.Integer),
                new(nameof(AvailablePurchaseOrderData.Description), "Description", FieldDataTypes.String),
            };
        }
    }
}
