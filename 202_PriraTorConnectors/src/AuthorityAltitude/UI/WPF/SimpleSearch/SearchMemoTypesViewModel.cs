/*
 * Configures the memo type search dialog for AccountsPayableMemotypesData with a Type column and a
 * Description column, plus matching search fields.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Ixlevan.AuthorityAltitude.WebApi.AccountsPayable;

using PriraTor.Connectors.AuthorityAltitude.UI.WPF.SortableGrid;

namespace PriraTor.Connectors.AuthorityAltitude.UI.WPF.SimpleSearch
{
     class SearchMemoTypesViewModel : SimpleSearchViewModel<AccountsPayableMemotypesData>
    {
        public SearchMemoTypesViewModel()
        {
            WindowTitle = "Search for Memo Type";

            DisplayMembers = new ObservableCollection<DisplayMember>
            {
                new DisplayMember("Type", "Type"),
                new DisplayMember("Description", "Description")
            };

            // Type is searched as an Integer and Description as a String, and both names match the
            // column names above.
            SearchFields = new List<SearchField>
            {
                new SearchField("Type", "Type", FieldDataTypes.Integer),
                new SearchField("Description", "Description", FieldDataTypes.String)
            };
        }
    }
}
