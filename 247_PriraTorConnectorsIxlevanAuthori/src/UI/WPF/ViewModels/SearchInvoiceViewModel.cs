/*
 * Configures the invoice search dialog with eight result columns over InvoiceData and four
 * searchable fields.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixlevan.Authority.Purchases.WebApi;

namespace PriraTor.Connectors.IxlevanAuthority.UI.WPF.ViewModels
{
    internal class SearchInvoiceViewModel : SearchWindowViewModel<InvoiceData>
    {
        public SearchInvoiceViewModel()
        {
            WindowTitle = "Search for Invoice";

            DisplayMembers = new ObservableCollection<DisplayMember>
            {
                new(nameof(InvoiceData.CreditorId), "Creditor ID"),
                new(nameof(InvoiceData.CategoryCode), "Category Code"),
                new(nameof(InvoiceData.SiteNumber), "Site Number"),
                new(nameof(InvoiceData.InvoiceReference), "Invoice Number"),
                new(nameof(InvoiceData.InvoiceDescription), "Invoice Description"),
                new(nameof(InvoiceData.InvoiceDate), "Invoice Date"),
                new(nameof(InvoiceData.InvoiceValue), "Total Amount"),
                new(nameof(InvoiceData.GstValue), "GST Amount"),
            };

            // Invoice Number is the only text field; the date and money columns are display-only.
            // The three ID fields are Integer, so a term such as 1042 becomes an equality test,
            // while 10a fails parsing and the presenter reports Search Failed.
            SearchFields = new List<SearchField>
            {
                new(nameof(InvoiceData.InvoiceReference), "Invoice Number", FieldDataTypes.String),
                new(nameof(InvoiceData.CreditorId), "Creditor ID", FieldDataTypes.Integer),
                new(nameof(InvoiceData.CategoryCode), "Category Code", FieldDataTypes.Integer),
                new(nameof(InvoiceData.SiteNumber), "Site Number", FieldDataTypes.Integer),
            };
        }
    }
}
