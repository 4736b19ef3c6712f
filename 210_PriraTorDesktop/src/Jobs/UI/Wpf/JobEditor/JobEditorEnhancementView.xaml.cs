/*
 * Code-behind that only loads the XAML-defined enhancement editor layout.
 */
namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor;

using System.Windows.Controls;

internal partial class JobEditorEnhancementView : UserControl
{
    public JobEditorEnhancementView()
    {
        InitializeComponent();
    }
}
