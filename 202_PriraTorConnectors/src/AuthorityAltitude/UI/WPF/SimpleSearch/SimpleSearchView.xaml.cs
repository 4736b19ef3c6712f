/*
 * Code-behind for the search window, which only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace PriraTor.Connectors.AuthorityAltitude.UI.WPF.SimpleSearch;

public partial class SimpleSearchView : Window
{
    public SimpleSearchView()
    {
        InitializeComponent();
    }
}
