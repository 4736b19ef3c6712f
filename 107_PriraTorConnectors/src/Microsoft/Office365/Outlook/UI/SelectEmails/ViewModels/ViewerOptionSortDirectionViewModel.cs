/*
 * An option for the sort direction. It names Ascending "Sort Ascending", and every other value,
 * which for this enum means Descending, "Sort Descending".
 */
using System.ComponentModel;
using PriraTor.UI.Wpf.Framework;
using PriraTor.Connectors.Microsoft.Office365.Outlook.UI.SelectEmails.Common;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.UI.SelectEmails.ViewModels
{
    public class ViewerOptionSortDirectionViewModel : ViewerOptionSelectedViewModel<ListSortDirection>
    {
        public ViewerOptionSortDirectionViewModel(ListSortDirection sort_direction)
            : base(sort_direction)
        {
            Name = sort_direction == ListSortDirection.Ascending ? "Sort Ascending" : "Sort Descending";
        }
    }
}
