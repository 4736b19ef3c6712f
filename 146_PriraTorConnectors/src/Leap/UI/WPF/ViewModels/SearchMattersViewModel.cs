/*
 * Sets up the matter search dialog with five display columns and five String search fields over
 * the same names. The orders differ: FileNumber leads the columns, but FirstDescriptionLong leads
 * the fields, so Client is the fallback search field and Number the fallback sort column.
 */
using PriraTor.Connectors.Leap.Common.Search;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PriraTor.Connectors.Leap.UI.WPF.ViewModels
{
    internal class SearchMattersViewModel : SearchWindowViewModel
    {
        public SearchMattersViewModel()
        {
            WindowTitle = "Search for a Matter";
            DisplayMembers = new ObservableCollection<DisplayMember>
            {
                new("FileNumber", "Number"),
                new("FirstDescriptionLong", "Client"),
                new("CustomDescription", "Matter Type"),
                new("MatterStatus", "Status"),
                new("State", "State"),
            };
            SearchFields = new List<SearchField>
            {
                new("FirstDescriptionLong", "Client", FieldDataTypes.String),
                new("CustomDescription", "Matter Type", FieldDataTypes.String),
                new("FileNumber", "Number", FieldDataTypes.String),
                new("MatterStatus", "Status", FieldDataTypes.String),
                new("State", "State", FieldDataTypes.String),
            };
        }
    }
}
