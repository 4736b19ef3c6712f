/*
 * Configures the creditor search dialog for CreditorCategorySiteData rows with a window title, the
 * grid columns and the fields that can be searched. Each name is a property name on the data type,
 * and the caption is the text shown to the user. When these members are given to SortableDataGrid,
 * the name becomes the column binding path and the sort property name.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Ixlevan.AuthorityAltitude.WebApi.AccountsPayable;

using PriraTor.Connectors.AuthorityAltitude.UI.WPF.SortableGrid;

namespace PriraTor.Connectors.AuthorityAltitude.UI.WPF.SimpleSearch
{
     class SearchCreditorViewModel : SimpleSearchViewModel<CreditorCategorySiteData>
    {
        public SearchCreditorViewModel()
        {
            WindowTitle = "Search for Creditor";

            // Each entry becomes one grid column, in list order, when this collection is assigned
            // to SortableDataGrid.DisplayMembers.
            DisplayMembers = new ObservableCollection<DisplayMember>
            {
                new DisplayMember("CreditorName", "Creditor Name"),
                new DisplayMember("CreditorId", "Creditor ID"),
                new DisplayMember("CategoryCode", "Category Code"),
                new DisplayMember("SiteNumber", "Site Number"),
                new DisplayMember("SitePayeeName", "Site Payee Name"),
                new DisplayMember("AbnGstRegistered", "ABN GST Registered"),
                new DisplayMember("AbnNonGstRegistered", "ABN Non-GST Registered"),
                new DisplayMember("BankBsbNumber", "Bank BSB"),
                new DisplayMember("BankAccountNumber", "Bank Account Number"),
            };

            // The two bank fields listed above are left out here, so they appear as columns but
            // cannot be searched. CreditorId, CategoryCode and SiteNumber are typed Integer, and
            // the rest are String.
            SearchFields = new List<SearchField>
            {
                new SearchField("CreditorName", "Creditor Name", FieldDataTypes.String),
                new SearchField("CreditorId", "Creditor ID", FieldDataTypes.Integer),
                new SearchField("CategoryCode", "Category Code", FieldDataTypes.Integer),
                new SearchField("SiteNumber", "Site Number", FieldDataTypes.Integer),
                new SearchField("SitePayeeName", "Site Payee Name", FieldDataTypes.String),
                new SearchField("AbnGstRegistered", "ABN GST Registered", FieldDataTypes.String),
                new SearchField("AbnNonGstRegistered", "ABN Non-GST Registered", FieldDataTypes.String),
                
            };
        }
    }
}
