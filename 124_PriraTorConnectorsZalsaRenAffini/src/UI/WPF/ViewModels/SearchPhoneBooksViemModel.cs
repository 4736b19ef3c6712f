/*
 * Configures the shared search window for phone books with a title, ten result columns and nine
 * searchable fields, all typed as strings.
 */
using PriraTor.Connectors.ZalsaRen.Affinity.Models.Search;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PriraTor.Connectors.ZalsaRen.Affinity.UI.WPF.ViewModels
{
    internal class SearchPhoneBooksViemModel : SearchWindowViewModel
    {
        public SearchPhoneBooksViemModel() : base()
        {
            WindowTitle = "Search for a PhoneBook";
            // FullName is labelled Name here, while WorkPhone and PostCode get the labels Work
            // Phone and Postcode. Title and WorkPhone appear only as columns.
            DisplayMembers = new ObservableCollection<DisplayMember>
            {
                new DisplayMember("SearchKey", "Search Key"),
                new DisplayMember("Code", "Code"),
                new DisplayMember("Title", "Title"),
                new DisplayMember("FullName", "Name"),
                new DisplayMember("WorkPhone", "Work Phone"),
                new DisplayMember("Address", "Address"),
                new DisplayMember("Suburb", "Suburb"),
                new DisplayMember("State", "State"),
                new DisplayMember("Country", "Country"),
                new DisplayMember("PostCode", "Postcode")
            };

            // FullName is captioned Full Name here, unlike its Name column label. Contact can be
            // searched but is not displayed, while Title and WorkPhone are displayed but cannot be
            // searched.
            SearchFields = new List<SearchField>
            {
                new SearchField("SearchKey", "Search Key", FieldDataTypes.String),
                new SearchField("Code", "Code", FieldDataTypes.String),
                new SearchField("FullName", "Full Name", FieldDataTypes.String),
                new SearchField("Contact", "Contact", FieldDataTypes.String),
                new SearchField("Address", "Address", FieldDataTypes.String),
                new SearchField("Suburb", "Suburb", FieldDataTypes.String),
                new SearchField("State", "State", FieldDataTypes.String),
                new SearchField("Country", "Country", FieldDataTypes.String),
                new SearchField("PostCode", "Postcode", FieldDataTypes.String)
            };
        }
    }
}
