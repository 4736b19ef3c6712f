/*
 * Configures the held status code dialog with two result columns.
 */
using System.Collections.ObjectModel;
using Ixlevan.Authority.Purchases.WebApi;

namespace PriraTor.Connectors.IxlevanAuthority.UI.WPF.ViewModels
{
    internal class SearchHeldStatusCodeViewModel : SearchWindowViewModel<HeldInvoiceStatusCodeData>
    {
        public SearchHeldStatusCodeViewModel()
        {
            WindowTitle = "Search for Held Status Code";

            DisplayMembers = new ObservableCollection<DisplayMember>
            {
                new(nameof(HeldInvoiceStatusCodeData.Code), "Code"),
                new(nameof(HeldInvoiceStatusCodeData.Description), "Description")
            };

            // Without search fields no field can be chosen, so every search sends only a row limit
            // and any ordering.
            SearchFields = null;
        }
    }
}
