using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Integrations.UI.Wpf.BrowseWindow.ViewModels;

/// <summary>
/// An option that is shown as chosen or not (the sort and display menus, the mode buttons): the presenters set Active,
/// the views show IsSelected.
/// </summary>
/// <typeparam name="TObject">The type associated</typeparam>
public abstract class ViewerOptionSelected<TObject> : ViewerOptionBase<TObject>
{
    private bool _active;

    protected ViewerOptionSelected(TObject type)
    {
        Type = type;
    }

    public bool Active
    {
        get => _active;
        set
        {
            if (SetValueProperty(ref _active, value))
            {
                NotifyPropertyChanged(nameof(IsSelected));
            }
        }
    }

    public bool IsSelected => Active;
}
