/*
 * Configures the search window for employees with name, job title and department columns. Its one
 * search field is stored as QuickSearchText but captioned Name, so the label the user sees differs
 * from the name held for the field.
 */
using PriraTor.Connectors.IxmeVex.Common.Search;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace PriraTor.Connectors.IxmeVex.UI.WPF.SearchWindow.ViewModels
{
    internal class SearchEmployeesViemModel : SearchWindowViewModel
    {
        public SearchEmployeesViemModel()
        {
            WindowTitle = "Search for an Employee";

            DisplayMembers = new ObservableCollection<DisplayMember>
            {
                new DisplayMember("PreferredName", "Name"),
                new DisplayMember("JobTitle", "Job Title"),
                new DisplayMember("Department", "Department"),
            };

            SearchFields = new List<SearchField>
            {
                new SearchField("QuickSearchText", "Name", FieldDataTypes.String),
            };
        }
    }
}
