using System.Windows.Controls;

namespace PriraTor.Integrations.UI.Wpf.BrowseWindow;

/// <summary>
/// Viewer Interaction logic
/// </summary>
public partial class Viewer : UserControl
{
    public Viewer()
    {
        // Loads the XAML; items and breadcrumbs come through the DataContext.
        this.InitializeComponent();
    }
}
