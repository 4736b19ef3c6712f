/*
 * Code-behind for the job editor's integration view, whose constructor only builds the controls
 * declared in its XAML.
 */
using System.Windows.Controls;
using UserControl = System.Windows.Controls.UserControl;

namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor.Views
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
