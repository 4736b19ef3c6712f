using System.Windows.Input;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;

namespace PriraTor.Connectors.NetDocuments.UI;

/// <summary>
/// NetDocuments Viewer Context Menu View Model
/// </summary>
public class NetDocumentsViewerContextMenuViewModel : IViewerContextMenuViewModel
{
	/// <summary>
	/// Gets or sets the name.
	/// </summary>
	/// <value>The name.</value>
	public string Name { get; set; }

	/// <summary>
	/// Gets or sets the item command.
	/// </summary>
	/// <value>The item command.</value>
	public ICommand ItemCommand { get; set; }
}
