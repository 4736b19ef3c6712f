using System.Windows.Input;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Integrations.UI.Wpf.BrowseWindow.ViewModels;

/// <summary>
/// One entry of the viewer's context menu: a display name and the command it runs.
/// </summary>
public class ViewerContextMenuViewModel : ObservableObject, IViewerContextMenuViewModel
{
    private string _name;

    public string Name
    {
        get => _name;
        set => SetProperty(ref _name, value);
    }

    public ICommand ItemCommand { get; set; }
}
