/*
 * Code-behind for the data source picker window; a mouse-down on a cell is forwarded to the
 * presenter's DataGridCellClick command along with its mouse event arguments.
 */
using System.Windows;
using System.Windows.Input;
using PriraTor.Connectors.Odbc.UI.Presenters;

namespace PriraTor.Connectors.Odbc.UI.Views
{
    internal partial class OdbcSourcesView : Window
    {
        public OdbcSourcesView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Does nothing when the DataContext is not an OdbcSourcesPresenter.
        /// </summary>
        private void DataGridCell_MouseDown(object sender, MouseEventArgs e)
        {
            (DataContext as OdbcSourcesPresenter)?.ViewModel.DataGridCellClick.Execute(e);
        }
    }
}
