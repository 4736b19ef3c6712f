/*
 * Adds an Active flag to an option, and the flag is announced only when its value changes. The
 * option value is stored at construction.
 */
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.UI.SelectEmails.ViewModels
{
    public abstract class ViewerOptionSelectedViewModel<TObject> : ViewerOptionBaseViewModel<TObject>
    {
        private bool _active;

        public bool Active
        {
            get { return _active; }
            set
            {
                if (value != _active)
                {
                    _active = value;
                    NotifyPropertyChanged("Active");
                }
            }
        }

        /// <summary>
        /// Subclasses pass their option value through this constructor. The option's display Name
        /// is left for each subclass to set.
        /// </summary>
        public ViewerOptionSelectedViewModel(TObject sort_type)
        {
            Type = sort_type;
        }
    }
}
