/*
 * Code-behind for the job editor window; it only loads its XAML content.
 */
namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor;

using System.Windows;

internal partial class JobEditorView : Window
{
    public JobEditorView()
    {
        InitializeComponent();
    }
}
