/*
 * Configures the creditor search dialog with nine result columns over CreditorCategorySiteData and
 * seven searchable fields. The data type of each field decides which operators the presenter
 * offers.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixlevan.Authority.Purchases.WebApi;

namespace PriraTor.Connectors.IxlevanAuthority.UI.WPF.ViewModels
{
    internal class SearchCreditorViewModel : SearchWindowViewModel<CreditorCategorySiteData>
    {
        public SearchCreditorViewModel()
        {
            WindowTitle = "Search for Creditor";

            // The two bank columns are shown but cannot be searched, since SearchFields has no
            // entry for them.
            DisplayMembers = new ObservableCollection<DisplayMember>
            {
                new(nameof(CreditorCategorySiteData.CreditorName), "Creditor Name"),
                new(nameof(CreditorCategorySiteData.CreditorId), "Creditor ID"),
                new(nameof(CreditorCategorySiteData.CategoryCode), "Category Code"),
                new(nameof(CreditorCategorySiteData.SiteNumber), "Site Number"),
                new(nameof(CreditorCategorySiteData.SitePayeeName), "Site Payee Name"),
                new(nameof(CreditorCategorySiteData.AbnGstRegistered), "ABN GST Registered"),
                new(nameof(CreditorCategorySiteData.AbnNonGstRegistered), "ABN Non-GST Registered"),
                new(nameof(CreditorCategorySiteData.BankBsbNumber), "Bank BSB"),
                new(nameof(CreditorCategorySiteData.BankAccountNumber), "Bank Account Number")
            };

            // Creditor ID, Category Code and Site Number are Integer, so they offer only equality
            // and the term must parse as an int. The name and both ABN fields are String and offer
            // Contains, Starts With and Ends With, with Contains preselected.
            SearchFields = new List<SearchField>
            {
                new(nameof(CreditorCategorySiteData.CreditorName), "Creditor Name", FieldDataTypes.String),
                new(nameof(CreditorCategorySiteData.CreditorId), "Creditor ID", FieldDataTypes.Integer),
                new(nameof(CreditorCategorySiteData.CategoryCode), "Category Code", FieldDataTypes.Integer),
                new(nameof(CreditorCategorySiteData.SiteNumber), "Site Number", FieldDataTypes.Integer),
                new(nameof(CreditorCategorySiteData.SitePayeeName), "Site Payee Name", FieldDataTypes.String),
                new(nameof(CreditorCategorySiteData.AbnGstRegistered), "ABN GST Registered", FieldDataTypes.String),
                new(nameof(CreditorCategorySiteData.AbnNonGstRegistered), "ABN Non-GST Registered", FieldDataTypes.String),
            };
        }
    }
}
