/*
 * Configures the search window for invoices with five result columns, from billing entity name to
 * total amount, and two search fields.
 */
using PriraTor.Connectors.IxmeVex.Common.Search;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace PriraTor.Connectors.IxmeVex.UI.WPF.SearchWindow.ViewModels
{
    internal class SearchInvoicesViemModel : SearchWindowViewModel
    {
        public SearchInvoicesViemModel()
        {
            WindowTitle = "Search for an Invoice";

            DisplayMembers = new ObservableCollection<DisplayMember>
            {
                new DisplayMember("BillingEntityName", "Billing Entity Name"),
                new DisplayMember("BillingEntityAddress", "Billing Entity Address"),
                new DisplayMember("InvoiceNumber", "Invoice Number"),
                new DisplayMember("InvoiceDate", "Invoice Date"),
                new DisplayMember("TotalAmount", "Total Amount"),
            };

            // Both fields are typed String, including Statuses, so code that branches on DataType
            // treats them alike. None of the columns above carries a sort order until one is set.
            SearchFields = new List<SearchField>
            {
                new SearchField("InvoiceNumber", "Invoice Number", FieldDataTypes.String),
                new SearchField("Statuses", "Statuses", FieldDataTypes.String),
            };
        }
    }
}
