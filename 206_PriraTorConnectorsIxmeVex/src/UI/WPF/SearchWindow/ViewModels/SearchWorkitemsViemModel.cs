/*
 * Configures the search window for work items with title and description columns. Its two search
 * fields, EmployeeId and MatterId, hold identifiers yet are typed String, giving them the same
 * data type as the free-text fields in the other search view models.
 */
using PriraTor.Connectors.IxmeVex.Common.Search;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace PriraTor.Connectors.IxmeVex.UI.WPF.SearchWindow.ViewModels
{
    internal class SearchWorkitemsViemModel : SearchWindowViewModel
    {
        public SearchWorkitemsViemModel()
        {
            WindowTitle = "Search for a Workitem";

            DisplayMembers = new ObservableCollection<DisplayMember>
            {
                new DisplayMember("Title", "Title"),
                new DisplayMember("Description", "Description"),
            };

            SearchFields = new List<SearchField>
            {
                new SearchField("EmployeeId", "Employee Id", FieldDataTypes.String),
                new SearchField("MatterId", "Matter Id", FieldDataTypes.String),
            };
        }
    }
}
