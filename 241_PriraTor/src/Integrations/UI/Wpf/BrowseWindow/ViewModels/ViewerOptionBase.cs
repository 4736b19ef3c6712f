using PriraTor.UI.Wpf.Framework;
using System.Windows.Input;

namespace PriraTor.Integrations.UI.Wpf.BrowseWindow.ViewModels;

/// <summary>
/// Abstract base class representing an option where you use a Type and expect a Name and a command to execute when chosen
/// </summary>
/// <typeparam name="TObject">The type associated</typeparam>
public abstract class ViewerOptionBase<TObject> : ObservableObject
{
    /// <summary>
    /// Shown as the menu header or button text; Type carries the value applied when
    /// SetOptionCommand runs.
    /// </summary>
    public string Name { get; set; }

    public TObject Type { get; set; }

    public ICommand SetOptionCommand { get; set; }
}
