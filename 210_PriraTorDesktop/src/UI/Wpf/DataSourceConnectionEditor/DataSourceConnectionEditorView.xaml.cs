/*
 * Code-behind for the editor's WPF view; it only initializes the XAML-defined components.
 */
using System.Windows.Controls;
using UserControl = System.Windows.Controls.UserControl;

namespace PriraTor.Desktop.UI.Wpf.DataSourceConnectionEditor;

internal partial class DataSourceConnectionEditorView : UserControl
{
    public DataSourceConnectionEditorView()
        : base()
    {
        InitializeComponent();
    }
}
