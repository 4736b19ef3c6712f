/*
 * Base class for a named option. Type holds the option value and SetOptionCommand holds its
 * action, and none of the three properties raises change notifications.
 */
using System.Windows.Input;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.UI.SelectEmails.ViewModels
{
    public abstract class ViewerOptionBaseViewModel<TObject> : ObservableObject
    {
        public string Name { get; set; }
        public TObject Type { get; set; }
        public ICommand SetOptionCommand { get; set; }
    }
}
