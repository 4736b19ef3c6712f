/*
 * Holds the state behind an instance selection window: its title, the list of instance view
 * models, an editing flag passed down to each instance, and the save and cancel commands supplied
 * at construction.
 */
namespace PriraTor.Desktop.StartupAndExit.UI.Wpf.InstanceSelector;

using PriraTor.UI.Wpf.Framework;

internal class InstanceSelectorViewModel : ObservableObject
{
    public string WindowTitle
    {
        get => _windowTitle;
        set => SetProperty(ref _windowTitle, value);
    }

    public List<InstanceDetailsViewModel> Instances { get; } = [];

    private string _windowTitle = string.Empty;
    private bool _isEditing = false;

    public bool IsEditing { 
        get => _isEditing;
        set
        {
            SetValueProperty(ref _isEditing, value);

            // The flag is copied to every instance already in the list; instances added later keep
            // their own value until the flag is set again.
            foreach (var instance in Instances)
            {
                instance.IsEditing = value;
            }
        }
    }

    public required DelegateCommand SaveChanges { get; init; }
    public required DelegateCommand CancelChanges { get; init; }
}
