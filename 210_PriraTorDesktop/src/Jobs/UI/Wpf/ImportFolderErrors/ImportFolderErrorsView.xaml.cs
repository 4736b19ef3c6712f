/*
 * Code-behind for the import folder errors window; it only loads its XAML layout.
 */
using System.Windows;

namespace PriraTor.Desktop.Jobs.UI.Wpf.ImportFolderErrors;
internal partial class ImportFolderErrorsView : Window
{
    public ImportFolderErrorsView()
    {
        InitializeComponent();
    }
}
