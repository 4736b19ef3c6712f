using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using PriraTor.Desktop.UI.Wpf;
using PriraTor.Desktop.UI.Wpf.Themes;
using PriraTor.UI.Wpf.Framework;
using Microsoft.Extensions.Logging;
using PriraTor.Desktop.UI.Wpf.JobButtons;
using MsUserControl = System.Windows.Controls.UserControl;

namespace PriraTor.Desktop.JobButtons.UI.Wpf.JobButtons;

/// <summary>
/// Page-selection menu page. It owns the menu background colour and reports page clicks and colour
/// changes through events.
/// </summary>
internal class JobButtonsMenuPresenter : PresenterBaseDeprecated<JobButtonsMenuViewModel, MsUserControl>, IJobButtonsPagePresenter
{
    /// <summary>
    /// Occurs when the selection is changed.
    /// </summary>
    public event EventHandler<JobButtonsPageSelectedEventArgs> PageSelected;

    /// <summary>
    /// Occurs when the background colour is changed.
    /// </summary>
    public event EventHandler<JobButtonsPageColourChangedEventArgs> BackgroundColourChanged;

    private const string DEFAULT_BUTTON_COLOUR = "#DEDEDE";
    private readonly ILogger _logger;
    private readonly JobButtonsManager _jobButtonsManager;
    private bool _isLoading;

    /// <summary>
    /// Gets the background colour
    /// </summary>
    public string BackgroundColour => ViewModel.SelectedColour?.Colour ?? string.Empty;

    /// <summary>
    /// Gets whether this page is in edit mode
    /// </summary>
    public bool IsInEditMode => ViewModel.EditMode;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="logger"></param>
    /// <param name="job_buttons_manager"></param>
    internal JobButtonsMenuPresenter(JobButtonsManager job_buttons_manager, ILogger logger)
    {
        _jobButtonsManager = job_buttons_manager ?? throw new ArgumentNullException(nameof(job_buttons_manager));
        _logger = logger;

        ViewModel = new JobButtonsMenuViewModel();
        ViewModel.Title = "Job Buttons Menu";

        AttachViewModelEvents();
    }

    /// <summary>
    /// Load the menu buttons into the view
    /// </summary>
    public void Load()
    {
        // Suppresses colour-change events from setting SelectedColour while loading. One event is
        // raised explicitly instead.
        _isLoading = true;
        try
        {
            var menuPage = _jobButtonsManager.GetMenuPage();

            // "None" is always the first colour option, so a page colour that isn't in the picker
            // list falls back to None.
            var colours = new List<ColourItemViewModel>()
            {
                ColourItemViewModel.None
            };
            colours.AddRange(
                _jobButtonsManager.ColourPickerColours.Select(c => new ColourItemViewModel(c, c)));

            ViewModel.ColourPickerColours = colours;
            ViewModel.SelectedColour = colours.FirstOrDefault(i => i.Value == menuPage.BackgroundColour) ?? ColourItemViewModel.None;
            NotifyBackgroundColourChanged();

            RefreshButtons(menuPage);
        }
        finally
        {
            _isLoading = false;
        }
    }

    /// <summary>
    /// Refreshes the buttons
    /// </summary>
    public void RefreshButtons()
    {
        var menuPage = _jobButtonsManager.GetMenuPage();
        RefreshButtons(menuPage);
    }

    /// <summary>
    /// Rebuilds all columns from scratch. Any focus or state kept on the old button view models is
    /// lost.
    /// </summary>
    private void RefreshButtons(JobButtonsMenu menu_page)
    {
        ViewModel.Columns.Clear();
        ViewModel.ColumnCount = menu_page.Columns.Count;
        foreach (var column in menu_page.Columns)
        {
            var columnViewModel = new JobButtonsMenuColumnViewModel();
            columnViewModel.ButtonCount = column.Buttons.Count;

            foreach (var button in column.Buttons)
            {
                var buttonViewModel = new JobButtonsMenuButtonViewModel();

                buttonViewModel.Number = button.ButtonNumber;
                buttonViewModel.Enabled = button.Enabled;

                // Disabled entries show no title and the default colour, whatever colour is
                // configured for them.
                if (button.Enabled) 
                {
                    buttonViewModel.Text = button.Title;
                    buttonViewModel.Colour = ColourOrDefault(button.Colour);
                }
                else
                {
                    buttonViewModel.Text = string.Empty;
                    buttonViewModel.Colour = ColourOrDefault(string.Empty);
                }

                buttonViewModel.Click = new DelegateCommand<JobButtonsMenuButtonViewModel>(MenuButtonClick);

                columnViewModel.Buttons.Add(buttonViewModel);
            }

            ViewModel.Columns.Add(columnViewModel);
        }
    }

    /// <summary>
    /// Invoked when a job button menu button is clicked
    /// </summary>
    /// <param name="menu_button"></param>
    public void MenuButtonClick(JobButtonsMenuButtonViewModel menu_button)
    {
        _logger.LogInformation($"{nameof(JobButtonsMenuPresenter)}: User clicked button #{menu_button.Number}");

        // Passes the edit-mode flag so the handler can tell navigating apart from choosing a page
        // while editing.
        PageSelected?.Invoke(this, new JobButtonsPageSelectedEventArgs(menu_button.Number, IsInEditMode));
    }

    /// <summary>
    /// Gets the value if the colour is not empty, otherwise returns the default value.
    /// </summary>
    /// <param name="colour_value"></param>
    /// <returns></returns>
    private static string ColourOrDefault(string colour_value)
    {
        if (string.IsNullOrEmpty(colour_value))
            return DEFAULT_BUTTON_COLOUR;

        return colour_value;
    }

    /// <summary>
    /// Begins editing this page
    /// </summary>
    public void BeginEdit()
    {
        ViewModel.EditMode = true;
    }

    /// <summary>
    /// Saves the edits to this view
    /// </summary>
    /// <param name="skip_edit_check"></param>
    public void SaveChanges(bool skip_edit_check)
    {
        // Only the background colour is saved here. Button layout is not written back from this
        // view. skip_edit_check is not used.
        ViewModel.EditMode = false;

        // save background colour
        var page = _jobButtonsManager.GetMenuPage();
        // SelectedColour can only be null if Load never ran, because Load always sets it to a
        // value or None.
        page.BackgroundColour = ViewModel.SelectedColour.Value;
        _jobButtonsManager.UpdateMenuPage(page);
    }

    /// <summary>
    /// Cancels chanegs and restores pages original settings
    /// </summary>
    public void CancelChanges()
    {
        ViewModel.EditMode = false;
        // Reloads from the manager, so the colour shown goes back to the stored page colour and a
        // colour-changed event is raised.
        Load();
    }

    protected override void OnViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        base.OnViewModelPropertyChanged(sender, e);
        if (!_isLoading && e.PropertyName == nameof(JobButtonsMenuViewModel.SelectedColour))
        {
            NotifyBackgroundColourChanged();
        }
    }

    /// <summary>
    /// raises Background Colour changed event
    /// </summary>
    private void NotifyBackgroundColourChanged()
    {
        BackgroundColourChanged?.Invoke(this, new JobButtonsPageColourChangedEventArgs(BackgroundColour));
    }
}
