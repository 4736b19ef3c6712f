/*
 * Configures the held invoice status code dialog with a window title and two columns, Code and
 * Description.
 */
using System.Collections.ObjectModel;

using Ixlevan.AuthorityAltitude.WebApi.AccountsPayable;

using PriraTor.Connectors.AuthorityAltitude.UI.WPF.SortableGrid;

namespace PriraTor.Connectors.AuthorityAltitude.UI.WPF.SimpleSearch
{
     class SearchHeldStatusCodeViewModel : SimpleSearchViewModel<HeldInvoiceStatusCodeData>
    {
        public SearchHeldStatusCodeViewModel()
        {
            WindowTitle = "Search for Held Status Code";

            DisplayMembers = new ObservableCollection<DisplayMember>
            {
                new DisplayMember("Code", "Code"),
                new DisplayMember("Description", "Description")
            };

            // Set to null, not to an empty list, so this dialog defines no search fields at all.
            SearchFields = null;
        }
    }
}
