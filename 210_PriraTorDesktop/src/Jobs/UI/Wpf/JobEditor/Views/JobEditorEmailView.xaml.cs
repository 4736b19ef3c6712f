/*
 * Code-behind for the job editor's email view; the constructor only loads the layout defined in
 * XAML.
 */
using System.Windows.Controls;
using UserControl = System.Windows.Controls.UserControl;

namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor.Views
{
	/// <summary>
	/// Interaction logic for JobEditorEmailView.xaml
	/// </summary>
	internal partial class JobEditorEmailView : UserControl
	{
		public JobEditorEmailView()
		{
			InitializeComponent();
		}
	}
}
