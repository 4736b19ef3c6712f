/*
 * Configures the memo type search dialog with two result columns that are also its two search
 * fields.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixlevan.Authority.Purchases.WebApi;

namespace PriraTor.Connectors.IxlevanAuthority.UI.WPF.ViewModels
{
    internal class SearchMemoTypesViewModel : SearchWindowViewModel<AccountsPayableMemotypesData>
    {
        public SearchMemoTypesViewModel()
        {
            WindowTitle = "Search for Memo Type";

            DisplayMembers = new ObservableCollection<DisplayMember>
            {
                new(nameof(AccountsPayableMemotypesData.Type), "Type"),
                new(nameof(AccountsPayableMemotypesData.Description), "Description")
            };

            // Type is Integer, so it supports only equality and needs a whole-number term;
            // Description is String and offers the three text matches.
            SearchFields = new List<SearchField>
            {
                new(nameof(AccountsPayableMemotypesData.Type), "Type", FieldDataTypes.Integer),
                new(nameof(AccountsPayableMemotypesData.Description), "Description", FieldDataTypes.String),
            };
        }
    }
}
