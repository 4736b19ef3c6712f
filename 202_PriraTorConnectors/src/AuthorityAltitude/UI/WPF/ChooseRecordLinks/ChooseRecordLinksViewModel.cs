/*
 * Holds what the record links dialog binds to: the title, the modules and the selected one, the
 * link rows, and the add, OK and cancel commands. Every member is set only at creation, and the
 * rows collection changes in place.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Connectors.AuthorityAltitude.UI.WPF.ChooseRecordLinks {
  internal sealed class ChooseRecordLinksViewModel : ObservableObject {
    public required string WindowTitle { get; init; }
    public required IReadOnlyList<ModuleViewModel> Modules { get; init; }
    public required ModuleViewModel SelectedModule { get; init; }
    public required ObservableCollection<RecordLinkViewModel> RecordLinks { get; init; }
    public required IDelegateCommand AddLinkCommand { get; init; }
    public required IDelegateCommand OkCommand { get; init; }
    public required IDelegateCommand CancelCommand { get; init; }
  }
}
