/*
 * Bindable record of one logger file, made of text fields plus a group index; each setter goes
 * through the base class's change helpers, and the Open command is assigned by whoever builds the
 * object.
 */
using PriraTor.UI.Wpf.Framework;

class LoggerFileViewModel : ObservableObject
{
    private string _name;
    public string Name { get { return _name; } set { SetProperty(ref _name, value, nameof(Name)); } }

    private string _path;
    public string Path { get { return _path; } set { SetProperty(ref _path, value, nameof(Path)); } }

    private string _updated;
    public string Updated { get { return _updated; } set { SetProperty(ref _updated, value, nameof(Updated)); } }

    private string _group;
    public string Group { get { return _group; } set { SetProperty(ref _group, value, nameof(Group)); } }

    private int _groupIndex;
    public int GroupIndex { get { return _groupIndex; } set { SetValueProperty(ref _groupIndex, value, nameof(GroupIndex)); } }

    public IDelegateCommand Open { get; set; }
}
