/*
 * Code-behind for the bulk import editor window; the constructor calls InitializeComponent, which
 * loads the layout from the matching XAML.
 */
using System.Windows;

namespace PriraTor.Connectors.QuabeVex.ContentManager.UI.Wpf.Views
{
    /// <summary>
    /// Interaction logic for BulkImportEditorView.xaml
    /// </summary>
    internal partial class BulkImportEditorView : Window
    {
        public BulkImportEditorView()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
