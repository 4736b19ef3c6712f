using System.Windows;

namespace PriraTor.Desktop.UI.Wpf.Options;

/// <summary>
/// The workstation options window (written for the build, in its plainest form); everything it shows
/// is bound to the <see cref="OptionsViewModel"/> the presenter sets as its DataContext.
/// </summary>
internal partial class OptionsView : Window
{
    public OptionsView()
    {
        InitializeComponent();
    }
}
