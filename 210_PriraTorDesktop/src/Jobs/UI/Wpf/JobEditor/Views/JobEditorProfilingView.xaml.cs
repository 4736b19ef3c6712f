/*
 * Code-behind for the JobEditorProfilingView user control; its constructor only calls
 * InitializeComponent, which loads the paired XAML, so layout and bindings are defined there.
 */
using System.Windows;
using System.Windows.Controls;
using PriraTor.Desktop.Jobs.UI.Wpf.JobEditor.ViewModels;
using UserControl = System.Windows.Controls.UserControl;

namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor.Views
{
    /// <summary>
    /// Interaction logic for JobEditorProfilingView.xaml
    /// </summary>
    internal partial class JobEditorProfilingView : UserControl
    {
        public JobEditorProfilingView()
        {
            InitializeComponent();
        }
    }
}
