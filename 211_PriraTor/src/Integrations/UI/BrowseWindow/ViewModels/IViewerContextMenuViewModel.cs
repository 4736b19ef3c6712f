/*
 * A context menu entry: a display name and the ICommand it runs.
 */
using System.Windows.Input;

namespace PriraTor.Integrations.UI.BrowseWindow.ViewModels {
	public interface IViewerContextMenuViewModel
	{
		string			Name		{ get; set; }
		ICommand		ItemCommand { get; set; }
	}
}
