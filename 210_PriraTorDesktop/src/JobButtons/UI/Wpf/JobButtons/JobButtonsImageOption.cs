/*
 * Bindable pair of a display name and a file path for one image choice. Both start as empty
 * strings rather than null.
 */
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.JobButtons.UI.Wpf.JobButtons;

internal class JobButtonsImageOption : ObservableObject
{
    private string _name = string.Empty;
    private string _filePath = string.Empty;

    public string Name
    {
        get
        {
            return _name;
        }
        set
        {
            SetProperty(ref _name, value);
        }
    }

    public string FilePath
    {
        get
        {
            return _filePath;
        }
        set
        {
            SetProperty(ref _filePath, value);
        }
    }
}
