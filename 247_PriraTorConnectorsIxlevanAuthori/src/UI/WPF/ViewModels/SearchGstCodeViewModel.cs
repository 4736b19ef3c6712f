/*
 * Configures the GST code search dialog with three result columns and two text search fields.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixlevan.Authority.Purchases.WebApi;

namespace PriraTor.Connectors.IxlevanAuthority.UI.WPF.ViewModels
{
    internal class SearchGstCodeViewModel : SearchWindowViewModel<GstCodeData>
    {
        public SearchGstCodeViewModel()
        {
            WindowTitle = "Search for GST Code";

            DisplayMembers = new ObservableCollection<DisplayMember>
            {
                new(nameof(GstCodeData.Code), "Code"),
                new(nameof(GstCodeData.Description), "Description"),
                new(nameof(GstCodeData.GstRate), "GST Rate")
            };

            // GST Rate is display-only. Code and Description are both String, so each offers
            // Contains, Starts With and Ends With.
            SearchFields = new List<SearchField>
            {
                new(nameof(GstCodeData.Code), "Code", FieldDataTypes.String),
                new(nameof(GstCodeData.Description), "Description", FieldDataTypes.String),
            };
        }
    }
}
