/*
 * One editable row in the module editor, holding the five Module properties plus a Selected flag
 * that Copy reads. FromModule and ToModule copy those five properties in each direction; Selected
 * starts false on the way in and is dropped on the way out.
 */
using PriraTor.Connectors.AuthorityAltitude.Actions.RecordLinks;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Connectors.AuthorityAltitude.UI.WPF.LinkModulesEditor;

internal sealed class ModuleViewModel: ObservableObject
{
  private string _displayName;
  private string _searchId;
  private string _prefixCode;
  private string _dataField;
  private bool _selected;
  private string _description;

  public string DisplayName
  {
    get => _displayName;
    // The init accessors still go through SetProperty, but they can only run in an object
    // initialiser, so values are fixed once the row exists.
    init => SetProperty(ref _displayName, value);
  }

  public string SearchId
  {
    get => _searchId;
    init => SetProperty(ref _searchId, value);
  }

  public string PrefixCode
  {
    get => _prefixCode;
    init => SetProperty(ref _prefixCode, value);
  }

  public string DataField
  {
    get => _dataField;
    init => SetProperty(ref _dataField, value);
  }

  public string Description
  {
    get => _description;
    init => SetProperty(ref _description, value);
  }

  public bool Selected
  {
    get => _selected;
    init => SetValueProperty(ref _selected, value);
  }

  public static ModuleViewModel FromModule(Module module)
  {
    return new ModuleViewModel
    {
      DisplayName = module.DisplayName,
      SearchId = module.SearchId,
      PrefixCode = module.PrefixCode,
      DataField = module.DataField,
      Description = module.Description,
    };
  }

  public Module ToModule()
  {
    return new Module
    {
      DisplayName = DisplayName,
      SearchId = SearchId,
      PrefixCode = PrefixCode,
      DataField = DataField,
      Description = Description,
    };
  }
}
