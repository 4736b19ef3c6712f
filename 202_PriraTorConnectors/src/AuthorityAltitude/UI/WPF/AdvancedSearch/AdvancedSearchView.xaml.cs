/*
 * Code-behind for the results window: as the grid auto-generates columns from the results table,
 * it hides the "$$item" column that holds each row's JSON object and gives every column an equal
 * star width.
 */
using System.Windows;
using System.Windows.Controls;

namespace PriraTor.Connectors.AuthorityAltitude.UI.WPF.AdvancedSearch;

/// <summary>
/// Interaction logic for AdvancedSearchView.xaml
/// </summary>
public partial class AdvancedSearchView : Window
{
    public AdvancedSearchView()
    {
        InitializeComponent();
    }

    private void ResultsDataGrid_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
    {
        if (e.Column.Header is string column_name)
        {
            switch (column_name)
            {
                case "$$item":
                    e.Column.Visibility = Visibility.Hidden;
                    break;
            }
        }
        e.Column.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
    }
}
