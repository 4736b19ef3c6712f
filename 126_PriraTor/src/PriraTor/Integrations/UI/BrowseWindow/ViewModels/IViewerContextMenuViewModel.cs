/*
 * A context menu entry pairing its display name with the command it runs.
 */
using System.Windows.Forms;
using System.Windows.Input;

namespace PriraTor.Integrations.UI.BrowseWindow.ViewModels;

public interface IViewerContextMenuViewModel {
  public string Name { get; set; }
  public ICommand ItemCommand { get; set; }
}
