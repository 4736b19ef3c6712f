/*
 * Holds one entry of a selectable image list, a display name and an optional file path, each
 * raising a change notification through SetProperty when assigned.
 */
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.UI.Wpf.JobButtons
{

  internal class JobButtonsImageOption : ObservableObject
  {

    // Private fields

    private string _name;
    private string _filePath;


    // Public properties

    public string Name
    {
      get => _name;
      set => SetProperty(ref _name, value);
    }

    public string FilePath
    {
      get => _filePath;
      set => SetProperty(ref _filePath, value);
    }
  }
}
