/*
 * Code-behind that only loads the XAML-defined identifiers editor layout.
 */
namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor;

using System.Windows.Controls;

internal partial class JobEditorIdentifiersView : UserControl
{
    public JobEditorIdentifiersView()
    {
        InitializeComponent();
    }
}
