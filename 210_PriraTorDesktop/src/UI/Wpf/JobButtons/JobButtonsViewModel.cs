/*
 * Holds the bindable state of the job buttons screen: the shown page, page label, edit mode,
 * command-button visibility, background colour, header image settings and commands. Setters raise
 * change notifications through SetProperty or SetValueProperty. JobButtonsPresenter assigns every
 * value and every command.
 */
using System.Collections.Generic;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.UI.Wpf.JobButtons
{

  internal class JobButtonsViewModel : ObservableObject
  {

    // Private fields

    private ObservableObject _currentPage;
    private string _pageNumber;
    private bool _editMode;
    private bool _showCloseButton;
    private bool _showMenuButton;
    private bool _showCancelButton;
    private bool _showSaveButton;
    private string _backgroundColour;
    private bool _showHeaderImage;
    private string _headerImagePath;
    private List<JobButtonsImageOption> _headerImageList;
    private string _selectedHeaderImageName;
    private string _windowText;

    /// <summary>
    /// Holds either the menu's view model or the shown job page's view model.
    /// </summary>
    public ObservableObject CurrentPage
    {
      get => _currentPage;
      set => SetProperty(ref _currentPage, value);
    }
    /// <summary>
    /// Empty on the menu page, and the page number as text on job pages.
    /// </summary>
    public string PageNumber
    {
      get => _pageNumber;
      set => SetProperty(ref _pageNumber, value);
    }
    /// <summary>
    /// Most presenter commands read this in CanExecute and are registered against it, so changing
    /// it affects which commands can run.
    /// </summary>
    public bool EditMode
    {
      get => _editMode;
      set => SetValueProperty(ref _editMode, value);
    }
    public bool ShowCloseButton
    {
      get => _showCloseButton;
      set => SetValueProperty(ref _showCloseButton, value);
    }
    /// <summary>
    /// The MainMenu command's CanExecute reads this flag, so hiding the button also disables the
    /// command.
    /// </summary>
    public bool ShowMenuButton
    {
      get => _showMenuButton;
      set => SetValueProperty(ref _showMenuButton, value);
    }
    public bool ShowCancelButton
    {
      get => _showCancelButton;
      set => SetValueProperty(ref _showCancelButton, value);
    }
    public bool ShowSaveButton
    {
      get => _showSaveButton;
      set => SetValueProperty(ref _showSaveButton, value);
    }
    public string BackgroundColour
    {
      get => _backgroundColour;
      set => SetProperty(ref _backgroundColour, value);
    }
    public bool ShowHeaderImage
    {
      get => _showHeaderImage;
      set => SetValueProperty(ref _showHeaderImage, value);
    }
    /// <summary>
    /// Changes only when edits are saved. ShowHeaderImage is derived from it by the presenter.
    /// </summary>
    public string HeaderImagePath
    {
      get => _headerImagePath;
      set => SetProperty(ref _headerImagePath, value);
    }
    /// <summary>
    /// Replaced as a whole list when rebuilt, never changed item by item.
    /// </summary>
    public List<JobButtonsImageOption> HeaderImageList
    {
      get => _headerImageList;
      set => SetProperty(ref _headerImageList, value);
    }
    /// <summary>
    /// Options are matched by this name rather than by object, both when saving and when choosing a
    /// file.
    /// </summary>
    public string SelectedHeaderImageName
    {
      get => _selectedHeaderImageName;
      set => SetProperty(ref _selectedHeaderImageName, value);
    }
    public string WindowText
    {
      get => _windowText;
      set => SetProperty(ref _windowText, value);
    }

    /// <summary>
    /// Assigned in LoadSettings on each view attach; the other commands are assigned once in the
    /// presenter's constructor.
    /// </summary>
    public IDelegateCommand HeaderImageSelectionChanged { get; set; }
    public IDelegateCommand UpdateFileCounts { get; set; }
    public IDelegateCommand EditPage { get; set; }
    public IDelegateCommand SaveChanges { get; set; }
    public IDelegateCommand CancelChanges { get; set; }
    public IDelegateCommand PreviousPage { get; set; }
    public IDelegateCommand NextPage { get; set; }
    public IDelegateCommand MainMenu { get; set; }
    public IDelegateCommand Close { get; set; }

  }
}
