using System.Windows.Input;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;

namespace PriraTor.Integrations.UI.Wpf.BrowseWindow.ViewModels;

/// <summary>
/// One button of the mode selector: a top-level root of the browse window, named after it.
/// </summary>
public class ModeSelectorButton : ViewerOptionSelected<IViewerItem>
{
    public ModeSelectorButton(IViewerItem browse_mode) : base(browse_mode)
    {
        Name = browse_mode.Name;
    }

    public IViewerItem BrowseMode => Type;

    /// <summary>
    /// The command the view's button runs (SetOptionCommand).
    /// </summary>
    public ICommand BrowseModeSetCommand
    {
        get => SetOptionCommand;
        set => SetOptionCommand = value;
    }
}
