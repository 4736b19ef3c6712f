/*
 * View model for one menu column. It holds the column's button view models and a separately set
 * button count, and changes to the button collection are re-raised as a change of the Buttons
 * property.
 */
using PriraTor.UI.Wpf.Framework;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace PriraTor.Desktop.JobButtons.UI.Wpf.JobButtons;

internal class JobButtonsMenuColumnViewModel : ObservableObject
{
    private int _buttonCount;

    public int ButtonCount
    {
        get
        {
            return _buttonCount;
        }
        set
        {
            SetValueProperty(ref _buttonCount, value);
        }
    }

    public JobButtonsMenuColumnViewModel()
    {
        Buttons = new ObservableCollection<JobButtonsMenuButtonViewModel>();
        // The handler is attached only to the collection created here. Assigning a new collection
        // through the public setter leaves it without that handler.
        Buttons.CollectionChanged += Buttons_CollectionChanged;
    }

    private void Buttons_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        NotifyPropertyChanged("Buttons");
    }

    public ObservableCollection<JobButtonsMenuButtonViewModel> Buttons { get; set; }
}
