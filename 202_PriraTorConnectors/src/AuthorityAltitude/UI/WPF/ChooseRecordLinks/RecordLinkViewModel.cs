/*
 * Holds one link row: the module name, description and reference fixed at creation, plus an unlink
 * command assigned afterwards.
 */
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Connectors.AuthorityAltitude.UI.WPF.ChooseRecordLinks {
  internal sealed class RecordLinkViewModel : ObservableObject {
    public string Module { get; init; }
    public string Description { get; init; }
    public string Reference { get; init; }
    public IDelegateCommand UnlinkCommand { get; set; }
  }
}
