using System.Windows.Controls;

namespace PriraTor.Integrations.UI.Wpf.BrowseWindow;

/// <summary>
/// SearchBar Interaction logic
/// </summary>
public partial class SearchBar : UserControl
{
    public SearchBar()
    {
        // Loads the XAML; SearchTerm updates on every keystroke.
        this.InitializeComponent();
    }
}
