/*
 * Sets up the fee search dialog with three display columns and three search fields sharing the
 * same names. FileNumberString is typed Number, so choosing it switches the operators to Equals,
 * Not Equals and the four comparisons. The other two fields use the String operators.
 */
using PriraTor.Connectors.Leap.Common.Search;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PriraTor.Connectors.Leap.UI.WPF.ViewModels
{
    internal class SearchFeesViewModel : SearchWindowViewModel
    {
        public SearchFeesViewModel()
        {
            WindowTitle = "Search for a Fee";
            DisplayMembers = new ObservableCollection<DisplayMember>
            {
                new("CustomDescription", "Custom Description"),
                new("FileNumberString", "File Number"),
                new("WorkDoneByStaffInitials", "Work Done By Staff Initials")
            };

            SearchFields = new List<SearchField>
            {
                new("CustomDescription", "Custom Description", FieldDataTypes.String),
                new("FileNumberString", "File Number", FieldDataTypes.Number),
                new("WorkDoneByStaffInitials", "Work Done By Staff Initials", FieldDataTypes.String)
            };
        }
    }
}
