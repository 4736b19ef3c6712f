/*
 * Sets up the card search dialog with its title and five matching display columns and search
 * fields. Every field is String, so each offers Contains, Starts With and Ends With. Being first,
 * Fullname is the default when the restoring presenter finds no match.
 */
using PriraTor.Connectors.Leap.Common.Search;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PriraTor.Connectors.Leap.UI.WPF.ViewModels
{
    internal class SearchCardsViewModel : SearchWindowViewModel
    {
        public SearchCardsViewModel()
        {
            WindowTitle = "Search for a Card";
            DisplayMembers = new ObservableCollection<DisplayMember>
            {
                new("Fullname", "Full Name"),
                new("Emailaddress", "Email Address"),
                new("Cardtype", "Card Type"),
                new("Address", "Address"),
                new("Contactnumbers", "Contact Numbers")
            };
            SearchFields = new List<SearchField>
            {
                new("Fullname", "Full Name", FieldDataTypes.String),
                new("Emailaddress", "Email Address", FieldDataTypes.String),
                new("Cardtype", "Card Type", FieldDataTypes.String),
                new("Address", "Address", FieldDataTypes.String),
                new("Contactnumbers", "Contact Numbers", FieldDataTypes.String),
            };
        }
    }
}
