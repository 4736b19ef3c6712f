/*
 * Code-behind for the job editor's enhancement view, whose constructor only builds the controls
 * declared in its XAML.
 */
using System.Windows.Controls;
using UserControl = System.Windows.Controls.UserControl;

namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor.Views
{
    /// <summary>
    /// Interaction logic for JobEditorEnhancementView.xaml
    /// </summary>
    internal partial class JobEditorEnhancementView : UserControl
    {
        public JobEditorEnhancementView()
        {
            InitializeComponent();
        }
    }
}
