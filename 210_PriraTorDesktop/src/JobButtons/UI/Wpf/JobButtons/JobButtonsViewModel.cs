/*
 * Holds the bindable state for the job buttons window: the shown page's view model and number,
 * edit mode, which header buttons show, the background colour, the header logo and its options,
 * and the window title. It also holds command slots that the presenter fills in. Boolean flags go
 * through SetValueProperty, and strings, lists and the page go through SetProperty.
 */
using System.Collections.Generic;

using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.JobButtons.UI.Wpf.JobButtons;

internal class JobButtonsViewModel : ObservableObject
{
    /// <summary>
    /// Holds either the menu page's view model or a numbered page's view model, whichever is shown.
    /// </summary>
    private ObservableObject _currentPage;
    /// <summary>
    /// Empty while the menu page is shown; otherwise the 1-based page number as text.
    /// </summary>
    private string _pageNumber = string.Empty;
    private bool _editMode;
    private bool _showCloseButton;
    private bool _showMenuButton;
    private bool _showCancelButton;
    private bool _showSaveButton;
    private string _backgroundColour = string.Empty;
    private bool _showHeaderImage;
    private string _headerImagePath = string.Empty;
    /// <summary>
    /// Stays null until edit mode first builds the options; code that reads it allows for null.
    /// </summary>
    private List<JobButtonsImageOption> _headerImageList = null;
    /// <summary>
    /// Holds an option's Name, not its path; the presenter maps it back to a file path when saving.
    /// </summary>
    private string _selectedHeaderImageName = string.Empty;
    private string _windowText = string.Empty;

    /// <summary>
    /// None of these commands is created here; each one is assigned by the presenter.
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

    public ObservableObject CurrentPage
    {
        get { return _currentPage; }
        set { SetProperty(ref _currentPage, value); }
    }

    public string PageNumber
    {
        get { return _pageNumber; }
        set { SetProperty(ref _pageNumber, value); }
    }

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

    public string HeaderImagePath
    {
        get { return _headerImagePath; }
        set { SetProperty(ref _headerImagePath, value); }
    }

    public List<JobButtonsImageOption> HeaderImageList
    {
        get => _headerImageList;
        set => SetProperty(ref _headerImageList, value);
    }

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
}
