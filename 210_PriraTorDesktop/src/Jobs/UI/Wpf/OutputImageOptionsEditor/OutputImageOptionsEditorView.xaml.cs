/*
 * Code-behind for a WPF window whose constructor only loads the layout and bindings declared in
 * its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace PriraTor.Desktop.Jobs.UI.Wpf.OutputImageOptionsEditor
{
    /// <summary>
    /// Interaction logic for OutputImageOptionsEditorView.xaml
    /// </summary>
    internal partial class OutputImageOptionsEditorView : Window
    {
        public OutputImageOptionsEditorView()
        {
            InitializeComponent();
        }
    }
}
