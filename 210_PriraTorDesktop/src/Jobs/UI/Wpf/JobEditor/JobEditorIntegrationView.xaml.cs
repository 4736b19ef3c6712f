/*
 * Code-behind for the job editor's integration view: its constructor only builds the content
 * defined in XAML, by calling InitializeComponent.
 */
using System.Windows.Controls;
using UserControl = System.Windows.Controls.UserControl;

namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor
{
    /// <summary>
    /// Interaction logic for JobEditorIntegrationView.xaml
    /// </summary>
    internal partial class JobEditorIntegrationView : UserControl
    {
        public JobEditorIntegrationView()
        {
            InitializeComponent();
        }
    }
}
