/*
 * Bindable state for the location format editor: WindowTitle and Fields raise change notifications
 * when replaced, so the whole field list can be swapped at once, while the three commands are
 * fixed at construction.
 */
using System.Collections.ObjectModel;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Connectors.AuthorityAltitude.UI.WPF.LocationFormatEditor;

internal sealed class LocationFormatEditorViewModel: ObservableObject
{
  private string _windowTitle;
  private ObservableCollection<LocationFieldViewModel> fields;

  public string WindowTitle {
    get => _windowTitle;
    set => SetProperty(ref _windowTitle, value);
  }

  public ObservableCollection<LocationFieldViewModel> Fields { get => fields; set => SetProperty(ref fields, value); }

  public required IDelegateCommand LoadFromXmlCommand { get; init; }
  public required IDelegateCommand OkCommand { get; init; }
  public required IDelegateCommand CancelCommand { get; init; }
}
