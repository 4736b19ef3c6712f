/*
 * Configures the shared search window for employees with a title and five columns that exactly
 * match its five searchable fields.
 */
using PriraTor.Connectors.ZalsaRen.Affinity.Models.Search;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PriraTor.Connectors.ZalsaRen.Affinity.UI.WPF.ViewModels
{
    internal class SearchEmployeesViemModel : SearchWindowViewModel
    {
        public SearchEmployeesViemModel() : base()
        {
            WindowTitle = "Search for an Employee";
            // Each column repeats the same string for both arguments, so no label is reworded.
            DisplayMembers = new ObservableCollection<DisplayMember>
            {
                new DisplayMember("Name", "Name"),
                new DisplayMember("Phone", "Phone"),
                new DisplayMember("Active", "Active"),
                new DisplayMember("Department", "Department"),
                new DisplayMember("Branch", "Branch"),
            };

            // The same five names appear as in the columns, in the same order, so every displayed
            // value can be searched. All are declared as strings.
            SearchFields = new List<SearchField>
            {
                new SearchField("Name", "Name", FieldDataTypes.String),
                new SearchField("Phone", "Phone", FieldDataTypes.String),
                new SearchField("Active", "Active", FieldDataTypes.String),
                new SearchField("Department", "Department", FieldDataTypes.String),
                new SearchField("Branch", "Branch", FieldDataTypes.String),
            };
        }
    }
}
