/*
 * Code-behind for the job editor's import view; the constructor only loads the layout defined in
 * XAML.
 */
using System.Windows.Controls;
using UserControl = System.Windows.Controls.UserControl;

namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor.Views
{
	/// <summary>
	/// Interaction logic for JobEditorImportView.xaml
	/// </summary>
	internal partial class JobEditorImportView : UserControl
	{
		public JobEditorImportView()
		{
			InitializeComponent();
		}
	}
}
