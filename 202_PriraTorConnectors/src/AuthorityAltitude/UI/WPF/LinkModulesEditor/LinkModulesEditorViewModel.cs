/*
 * Bindable state for the module editor window: a title, search definitions, the editable module
 * rows and four commands, all required and init-only. After construction only the contents of
 * Modules change, through its collection notifications.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PriraTor.Connectors.AuthorityAltitude.ModuleSearches;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Connectors.AuthorityAltitude.UI.WPF.LinkModulesEditor;

internal sealed class LinkModulesEditorViewModel: ObservableObject
{
  public required string WindowTitle { get; init; }
  public required IReadOnlyList<ModuleSearchDefinition> SearchDefinitions { get; init; }
  public required ObservableCollection<ModuleViewModel> Modules { get; init; }

  public required IDelegateCommand CopyCommand { get; init; }
  public required IDelegateCommand PasteCommand { get; init; }
  public required IDelegateCommand OkCommand { get; init; }
  public required IDelegateCommand CancelCommand { get; init; }
}
