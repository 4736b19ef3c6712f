/*
 * Code-behind for the job editor's output view; its constructor only loads the XAML layout through
 * InitializeComponent.
 */
using System.Windows.Controls;
using UserControl = System.Windows.Controls.UserControl;

namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor
{
    /// <summary>
    /// Interaction logic for JobEditorOutputView.xaml
    /// </summary>
    internal partial class JobEditorOutputView : UserControl
    {
        public JobEditorOutputView()
        {
            InitializeComponent();
        }
    }
}
