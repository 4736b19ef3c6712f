/*
 * A bindable context menu entry that pairs a display name with a command. The name announces its
 * changes, but the command raises no notification when it is replaced.
 */
using System.Windows.Input;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.UI.SelectEmails.ViewModels
{
   public class ViewerContextMenuViewModel : ObservableObject
    {
        private string _name;

        public string Name
        {
            get { return _name; }
            set
            {
                if (value != _name)
                {
                    _name = value;
                    NotifyPropertyChanged("Name");
                }
            }
        }

        public ICommand ItemCommand { get; set; }
    }
}
