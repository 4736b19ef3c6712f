/*
 * Sets up the staff search dialog with four display columns and four search fields under identical
 * names, listed in the same order. All fields are String, so Initials, the first one, becomes the
 * fallback field with Contains as its default operator.
 */
using PriraTor.Connectors.Leap.Common.Search;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Documents;

namespace PriraTor.Connectors.Leap.UI.WPF.ViewModels
{
    internal class SearchStaffViewModel : SearchWindowViewModel
    {
        public SearchStaffViewModel()
        {
            WindowTitle = "Search for a Staff Member";
            DisplayMembers = new ObservableCollection<DisplayMember>
            {
                new("Initials", "Initials"),
                new("FirstName", "First Name"),
                new("LastName", "Last Name"),
                new("Email", "Email"),
            };
            SearchFields = new List<SearchField>
            {
                new("Initials", "Initials", FieldDataTypes.String),
                new("FirstName", "First Name", FieldDataTypes.String),
                new("LastName", "Last Name", FieldDataTypes.String),
                new("Email", "Email", FieldDataTypes.String),
            };
        }
    }
}
