using System.Windows;

namespace PriraTor.Desktop.UI.Wpf.HelpAbout;

/// <summary>
/// Interaction logic for HelpAboutView.xaml
/// </summary>
internal partial class HelpAboutView : Window
{
    /// <summary>
    /// The layout and bindings for HelpAboutViewModel are defined in the XAML.
    /// </summary>
    public HelpAboutView()
    {
        InitializeComponent();
    }
}
