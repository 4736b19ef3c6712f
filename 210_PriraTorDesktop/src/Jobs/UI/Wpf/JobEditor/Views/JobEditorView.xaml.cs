/*
 * Code-behind for JobEditorView, whose base type comes from its XAML; the constructor only loads
 * that markup through InitializeComponent.
 */
using System.Windows;
using PriraTor.Desktop.Jobs.UI.Wpf.JobEditor.ViewModels;

namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor.Views
{
    /// <summary>
    /// Interaction logic for JobEditorView.xaml
    /// </summary>
    internal partial class JobEditorView
    {
        public JobEditorView()
        {
            InitializeComponent();
        }
    }
}
