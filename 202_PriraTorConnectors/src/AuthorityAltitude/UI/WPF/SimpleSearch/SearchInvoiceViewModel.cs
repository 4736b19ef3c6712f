/*
 * Configures the invoice search dialog for InvoiceData rows with eight grid columns and four
 * search fields. The InvoiceReference property carries the caption Invoice Number in both lists.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Ixlevan.AuthorityAltitude.WebApi.AccountsPayable;

using PriraTor.Connectors.AuthorityAltitude.UI.WPF.SortableGrid;

namespace PriraTor.Connectors.AuthorityAltitude.UI.WPF.SimpleSearch
{
     class SearchInvoiceViewModel : SimpleSearchViewModel<InvoiceData>
    {
        public SearchInvoiceViewModel()
        {
            WindowTitle = "Search for Invoice";

            DisplayMembers = new ObservableCollection<DisplayMember>
            {
                new DisplayMember("CreditorId", "Creditor ID"),
                new DisplayMember("CategoryCode", "Category Code"),
                new DisplayMember("SiteNumber", "Site Number"),
                new DisplayMember("InvoiceReference", "Invoice Number"),
                new DisplayMember("InvoiceDescription", "Invoice Description"),
                new DisplayMember("InvoiceDate", "Invoice Date"),
                new DisplayMember("InvoiceValue", "Total Amount"),
                new DisplayMember("GstValue", "GST Amount"),
            };

            // The search order differs from the column order and starts with the invoice
            // reference. The date, the description and the amounts are display-only. The three
            // identifiers are typed Integer, while the reference is String.
            SearchFields = new List<SearchField>
            {
                new SearchField("InvoiceReference", "Invoice Number", FieldDataTypes.String),
                new SearchField("CreditorId", "Creditor ID", FieldDataTypes.Integer),
                new SearchField("CategoryCode", "Category Code", FieldDataTypes.Integer),
                new SearchField("SiteNumber", "Site Number", FieldDataTypes.Integer),
            };
        }
    }
}
