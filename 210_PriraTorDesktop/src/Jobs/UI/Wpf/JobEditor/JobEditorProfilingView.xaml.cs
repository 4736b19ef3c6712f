/*
 * Code-behind for the profiling view, whose constructor builds its XAML-defined components.
 */
namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor;

partial class JobEditorProfilingView
{
	public JobEditorProfilingView()
	{
		InitializeComponent();
	}
}
