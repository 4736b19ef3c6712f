/*
 * View model for one column of job buttons. It holds the column's header settings (name, header
 * text, header image and its selected name), the edit flag, the button count and the button view
 * models the column shows. Each property setter goes through the base class helpers, and changes
 * to the button collection are re-raised as a change of the JobButtons property.
 */
using PriraTor.UI.Wpf.Framework;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace PriraTor.Desktop.JobButtons.UI.Wpf.JobButtons;

internal class JobButtonsColumnViewModel : ObservableObject
{
    private string _name = string.Empty;
    private bool _showHeaderText;
    private string _headerImagePath = string.Empty;
    private bool _editMode;
    private string _selectedHeaderImageName = string.Empty;
    private bool _showHeaderImage;
    /// <summary>
    /// Stored separately from JobButtons.Count and not updated when the collection changes, so
    /// whoever fills the column sets both.
    /// </summary>
    private int _buttonCount;

    public string Name
    {
        get { return _name; }
        set { SetProperty(ref _name, value); }
    }

    public bool ShowHeaderText
    {
        get { return _showHeaderText; }
        set { SetValueProperty(ref _showHeaderText, value); }
    }

    public bool EditMode
    {
        get
        {
            return _editMode;
        }
        set
        {
            SetValueProperty(ref _editMode, value);
        }
    }

    public bool ShowHeaderImage
    {
        get
        {
            return _showHeaderImage;
        }
        set
        {
            SetValueProperty(ref _showHeaderImage, value);
        }
    }

    public string HeaderImagePath
    {
        get
        {
            return _headerImagePath;
        }
        set
        {
            SetProperty(ref _headerImagePath, value);
        }
    }

    public string SelectedHeaderImageName
    {
        get
        {
            return _selectedHeaderImageName;
        }
        set
        {
            SetProperty(ref _selectedHeaderImageName, value);
        }
    }

    public int ButtonCount
    {
        get
        {
            return _buttonCount;
        }
        set
        {
            SetValueProperty(ref _buttonCount, value);
        }
    }

    /// <summary>
    /// The collection instance is created once in the constructor and never replaced, so its change
    /// handler stays attached for the column's lifetime.
    /// </summary>
    public ObservableCollection<JobButtonViewModel> JobButtons { get; }

    /// <summary>
    /// The command is supplied by the owner after construction and is null until then.
    /// </summary>
    public IDelegateCommand HeaderImageSelectionChanged { get; set; }

    public JobButtonsColumnViewModel()
    {
        JobButtons = new ObservableCollection<JobButtonViewModel>();
        JobButtons.CollectionChanged += JobButtons_CollectionChanged;
    }

    private void JobButtons_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        // Re-raising the change under the property name lets bindings on JobButtons itself refresh
        // when buttons are added, removed or reset.
        NotifyPropertyChanged("JobButtons");
    }
}
