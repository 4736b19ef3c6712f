/*
 * Code-behind for the navigation bar control; the constructor only loads its XAML content.
 */
using System.Windows.Controls;

namespace PriraTor.Integrations.UI.Wpf.BrowseWindow;

/// <summary>
/// NavigationBar Interaction logic
/// </summary>
public partial class NavigationBar : UserControl
{
    public NavigationBar()
    {
        this.InitializeComponent();
    }
}
