using System.Windows.Controls;

namespace PriraTor.Integrations.UI.Wpf.BrowseWindow;

/// <summary>
/// SelectorBar Interaction logic
/// </summary>
public partial class ModeSelector : UserControl
{
    public ModeSelector()
    {
        // Loads the XAML; the DataContext comes from the host.
        this.InitializeComponent();
    }
}
