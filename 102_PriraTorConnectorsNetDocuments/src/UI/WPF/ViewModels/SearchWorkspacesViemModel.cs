/*
 * Sets up the search window for workspaces with its title, two display members for the result
 * columns and one searchable string field.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PriraTor.Connectors.NetDocuments.Common.Search;

namespace PriraTor.Connectors.NetDocuments.UI.WPF.ViewModels
{
    internal class SearchWorkspacesViemModel : SearchWindowViewModel
    {
        public SearchWorkspacesViemModel()
        {
            WindowTitle = "Search for a Workspace";
            DisplayMembers = new ObservableCollection<DisplayMember>
            {
                new DisplayMember("Attributes.Id", "Id"),
                new DisplayMember("Attributes.Name", "Name")
            };

            // SearchFields raises no notification, so it is assigned here in the constructor
            // before any view reads it.
            SearchFields = new List<SearchField>
            {
                new SearchField("Attributes.Name", "Name", FieldDataTypes.String)
            };
        }
    }
}
