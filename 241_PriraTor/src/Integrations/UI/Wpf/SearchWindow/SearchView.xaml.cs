using System.Windows;
using System.Windows.Controls;

namespace PriraTor.Integrations.UI.Wpf.SearchWindow;

/// <summary>
/// Interaction logic for SearchView.xaml
/// </summary>
public partial class SearchView : Window
{
    public SearchView()
    {
        // This loads the XAML and creates the named elements; members such as SearchBox are null
        // until it has run.
        InitializeComponent();
    }
}
