/*
 * Code-behind for the job-buttons page view; it only loads its XAML-defined layout.
 */
using System.Windows.Controls;
using UserControl = System.Windows.Controls.UserControl;

namespace PriraTor.Desktop.UI.Wpf.JobButtons
{
    internal partial class JobButtonsPageView : UserControl 
    {
        public JobButtonsPageView()
        {
            InitializeComponent();
        }
    }
}
