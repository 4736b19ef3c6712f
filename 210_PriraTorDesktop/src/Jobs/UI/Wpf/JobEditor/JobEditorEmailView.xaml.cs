/*
 * Code-behind that only loads the XAML-defined email editor layout.
 */
namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor;

using System.Windows.Controls;

internal partial class JobEditorEmailView : UserControl
{
    public JobEditorEmailView()
    {
        InitializeComponent();
    }
}
