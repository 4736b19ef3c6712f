/*
 * An option for the sort field. It takes its display name from GetNiceName, so a SortTypes value
 * that method does not list gets an empty name.
 */
using PriraTor.UI.Wpf.Framework;
using PriraTor.Connectors.Microsoft.Office365.Outlook.UI.SelectEmails.Common;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.UI.SelectEmails.ViewModels
{
    public class ViewerOptionSortViewModel : ViewerOptionSelectedViewModel<SortTypes>
    {
        public ViewerOptionSortViewModel(SortTypes sort_type)
            : base(sort_type)
        {
            Name = sort_type.GetNiceName();
        }
    }
}
