/*
 * Code-behind for the job buttons view; its constructor only loads the markup-defined content
 * through InitializeComponent.
 */
using System.Windows.Controls;
using UserControl = System.Windows.Controls.UserControl;

namespace PriraTor.Desktop.UI.Wpf.JobButtons
{
  /// <summary>
  /// Interaction logic for JobButtonsView.xaml
  /// </summary>
  internal partial class JobButtonsView : UserControl
  {

    public JobButtonsView()
    {
      InitializeComponent();
    }

  }
}
