/*
 * Drives a paged job-button screen made of a menu page, stored as page number 0, and one page
 * presenter per configured page. It switches between them, runs buttons, and handles an edit mode
 * for the page contents and a shared header image. OnViewAttached loads the shared
 * JobButtonsManager, builds the page presenters and shows the stored page. Every page change goes
 * through SetCurrentPage, which records the page number in the manager and turns on the refresh
 * timer only for job pages. The Save and Cancel commands end edit mode, pass the action to the
 * current presenter and, from a job page, to the menu presenter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Routing;
using PriraTor.Desktop.Common.Identity;
using PriraTor.Desktop.JobButtons;
using PriraTor.Desktop.Jobs.ViewManagers;
using PriraTor.Desktop.UI.Wpf.Extensions;
using PriraTor.UI.Wpf.Framework;
using MediatR;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;
using UserControl = System.Windows.Controls.UserControl;

namespace PriraTor.Desktop.UI.Wpf.JobButtons
{

  /// <summary>
  /// Implements IJobButtonRunner, and each page presenter receives this instance when it is
  /// constructed in LoadSettings.
  /// </summary>
  internal class JobButtonsPresenter : PresenterBaseDeprecated<JobButtonsViewModel, UserControl>, IJobButtonRunner
  {

    // Private constants

    private const int MENU_PAGE = 0;
    /// <summary>
    /// The sentinel list entries are matched by name in SelectCommonHeaderImage and BeginEdit, and
    /// neither is given a FilePath.
    /// </summary>
    private const string BROWSE_ITEM = "Browse...";
    private const string NONE_ITEM = "(None)";

    // Private fields

    private readonly DispatcherTimer _buttonUpdateTimer;
    private readonly AppContext _appContext;
    private readonly ILogger _logger;
    private readonly IAppViewManager _appViewManager;
    private readonly JobButtonsManager _jobButtonsManager;
    private readonly JobButtonsMenuPresenter _menuPresenter;
    /// <summary>
    /// Index i holds the presenter for page i + 1; LoadSettings rebuilds the list.
    /// </summary>
    private readonly List<JobButtonsPagePresenter> _pagePresenters;
    /// <summary>
    /// Is either _menuPresenter or an element of _pagePresenters, which the reference comparisons
    /// and casts below depend on.
    /// </summary>
    private IJobButtonsPagePresenter _currentPagePresenter;
    private readonly IRouteTimeoutMonitor _routeTimeoutMonitor;
    private readonly IMediator _mediator;
    private readonly IMemoryServices _memoryServices;
    /// <summary>
    /// Makes SelectCommonHeaderImage ignore the selection changes it causes itself while the file
    /// chooser runs and the list is rebuilt.
    /// </summary>
    private bool _isBrowsingForImage;
    private readonly IEventNotifier _eventNotifier;


    // Constructors

    internal JobButtonsPresenter(AppContext app_context, IAppViewManager app_view_manager, IRouteTimeoutMonitor route_timeout_monitor, IMediator mediator, IEventNotifier event_notifier, IMemoryServices memory_services, ILogger logger)
    {
      _appContext = app_context ?? throw new ArgumentNullException(nameof(app_context));
      _appViewManager = app_view_manager ?? throw new ArgumentNullException(nameof(app_view_manager));
      _routeTimeoutMonitor = route_timeout_monitor;
      _mediator = mediator;
      _eventNotifier = event_notifier;
      _memoryServices = memory_services;
      _logger = logger;

      // One manager is shared with the menu and page presenters, so all of them read and write the
      // same page, selection and logo state.
      _jobButtonsManager = new JobButtonsManager(app_context, logger);
      _pagePresenters = new List<JobButtonsPagePresenter>();
      // The timer starts disabled; OnViewAttached sets its interval and SetCurrentPage turns it
      // on.
      _buttonUpdateTimer = new DispatcherTimer();
      _buttonUpdateTimer.Tick += ButtonUpdateTimer_Tick;
      _buttonUpdateTimer.IsEnabled = false;

      ViewModel = new JobButtonsViewModel();
      // Null-conditional access lets a missing AppConfig or ServerSettings pass a null name
      // instead of throwing.
      ViewModel.WindowText = new AppWindowTitle(_appContext.AppConfig?.ServerSettings?.Name).Value;
      _menuPresenter = new JobButtonsMenuPresenter(_jobButtonsManager, logger);
      _menuPresenter.PageSelected += MenuPresenter_PageSelected;
      // Colour changes from the menu go to the same handler as those from the pages, so the
      // current-page check covers the menu too.
      _menuPresenter.BackgroundColourChanged += PagePresenter_ColourChanged;

      // Each command is registered with the view-model property its CanExecute reads, either
      // EditMode or ShowMenuButton (for MainMenu).
      ViewModel.UpdateFileCounts = Register(new DelegateCommand(UpdateWaitingFileCounts, () => !ViewModel.EditMode), nameof(ViewModel.EditMode));
      ViewModel.EditPage = Register(new DelegateCommand(BeginEdit, CanBeginEdit), nameof(ViewModel.EditMode));
      ViewModel.SaveChanges = Register(new DelegateCommand(SaveChanges, CanSaveChanges), nameof(ViewModel.EditMode));
      ViewModel.CancelChanges = Register(new DelegateCommand(CancelChanges, CanCancelChanges), nameof(ViewModel.EditMode));
      ViewModel.MainMenu = Register(new DelegateCommand(ShowMenuPage, CanShowMenuPage), nameof(ViewModel.ShowMenuButton));
      ViewModel.PreviousPage = Register(new DelegateCommand(MoveToPreviousPage, CanMoveToPreviousPage), nameof(ViewModel.EditMode));
      ViewModel.NextPage = Register(new DelegateCommand(MoveToNextPage, CanMoveToNextPage), nameof(ViewModel.EditMode));
      ViewModel.Close = Register(new DelegateCommand(CloseWindow, CanCloseWindow), nameof(ViewModel.EditMode));

      AttachViewModelEvents();
    }


    // Internal properties

    public int? SelectedIndex { get; private set; }


    // Internal functions

    public void OnViewAttached()
    {
      // The manager must load first, because the menu load and LoadSettings read PageCount, the
      // logo path and the other settings from it.
      _jobButtonsManager.Load();
      _menuPresenter.Load();
      LoadSettings();

      // The interval is read only after Load, so it reflects the stored ButtonUpdateSeconds.
      _buttonUpdateTimer.Interval = TimeSpan.FromSeconds(_jobButtonsManager.ButtonUpdateSeconds);

      if (_jobButtonsManager.CurrentPageNumber == MENU_PAGE)
      {
        SetCurrentPage(_menuPresenter);
        return;
      }

      // Page N sits at index N - 1, so stored page 3 gives index 2. ElementAt throws if the stored
      // number exceeds the pages built.
      var page_presenter = _pagePresenters.ElementAt(_jobButtonsManager.CurrentPageNumber - 1);
      SetCurrentPage(page_presenter);

      // SelectedButtonIndex counts across pages. With 12 buttons per page, index 27 gives 27 % 12
      // = 3, the fourth button on the page.
      var focus_index = _jobButtonsManager.SelectedButtonIndex % _jobButtonsManager.ButtonsPerPage;
      page_presenter.FocusOnButton(focus_index);
    }

    public void OnViewDettached()
    {
      // The timer is only stopped here; the next attach turns it on again through SetCurrentPage
      // when a job page is shown.
      if (_buttonUpdateTimer.IsEnabled)
      {
        _logger.LogDebug("Stopping button update timer");
        _buttonUpdateTimer.Stop();
      }
    }

    // Internal event handlers

    private void LoadSettings()
    {
      ViewModel.HeaderImagePath = _jobButtonsManager.CommonHeaderLogoPath;
      // The selection stays empty until BeginEdit matches the stored path against the rebuilt
      // list.
      ViewModel.SelectedHeaderImageName = null;
      ViewModel.HeaderImageSelectionChanged = new DelegateCommand<SelectionChangedEventArgs>(SelectCommonHeaderImage);

      // Cleared first so a later attach rebuilds from the current PageCount instead of appending.
      _pagePresenters.Clear();

      for (var i = 1; i <= _jobButtonsManager.PageCount; i++)
      {
        var presenter = new JobButtonsPagePresenter(_appContext, _jobButtonsManager, this, i, _logger);
        presenter.BackgroundColourChanged += PagePresenter_ColourChanged;
        _pagePresenters.Add(presenter);
      }

      // Runs after the presenters exist, because it sets AllowColumnHeaderImages on each of them.
      RefreshCommonLogo();
    }

    private void PagePresenter_ColourChanged(object sender, JobButtonsPageColourChangedEventArgs e)
    {
      // Only the shown page updates the view model, and the colour is read from the presenter
      // rather than from e. A hidden page's colour is picked up by SetCurrentPage when that page
      // is shown.
      if (ReferenceEquals(sender, _currentPagePresenter))
      {
        ViewModel.BackgroundColour = _currentPagePresenter.BackgroundColour;
      }
    }

    Task IJobButtonRunner.RunAsync(int button_index) => RunButtonAsync(button_index);

    public async Task RunButtonAsync(int button_index)
    {
      try
      {
        // The choice is stored and saved before the run, so it is kept even when the run throws.
        SelectedIndex = button_index;
        _jobButtonsManager.SelectedButtonIndex = button_index;
        _jobButtonsManager.Save();
        await JobButtonsUtil.RunJobButtonAsync(button_index, _appContext, _appViewManager, _appViewManager.ItemProgressFactory, _routeTimeoutMonitor, _mediator, _appViewManager.WindowHandle, _eventNotifier, _memoryServices, _logger);

        // The selection advances only when the setting is on and TryMoveToNextButton reports
        // success. Focus then uses the same modulo mapping as OnViewAttached.
        if (_jobButtonsManager.MoveToNextJobButton && _jobButtonsManager.TryMoveToNextButton())
        {
          SelectedIndex = _jobButtonsManager.SelectedButtonIndex;
          var focus_index = _jobButtonsManager.SelectedButtonIndex % _jobButtonsManager.ButtonsPerPage;
          ((JobButtonsPagePresenter)_currentPagePresenter).FocusOnButton(focus_index);
        }
      }
      catch (Exception ex)
      {
        // The exception is logged and not rethrown, so callers awaiting this task see it complete
        // normally.
        _logger.LogError(ex, ex.ToString());
      }
    }

    private void MenuPresenter_PageSelected(object sender, JobButtonsPageSelectedEventArgs e)
    {
      // PageNumber is 1-based, so page 1 maps to index 0.
      SetCurrentPage(_pagePresenters[e.PageNumber - 1]);

      // This lets the menu open a page directly into edit mode, with the same access checks as the
      // Edit command.
      if (e.IsEditMode)
      {
        BeginEdit();
      }
    }

    private void RefreshCommonLogo()
    {
      // A path to a file that no longer exists hides the header image just as an empty path does.
      ViewModel.ShowHeaderImage = !string.IsNullOrEmpty(ViewModel.HeaderImagePath) && System.IO.File.Exists(ViewModel.HeaderImagePath);

      _pagePresenters.ForEach(p =>
      {
        // Column header images on the pages are allowed only while the shared header image is
        // hidden.
        p.AllowColumnHeaderImages = !ViewModel.ShowHeaderImage;
      });
    }

    private bool CanBeginEdit()
    {
      return !ViewModel.EditMode;
    }

    private void BeginEdit()
    {
      // In kiosk mode, kiosk-admin access is required first and Jobs access after it. If either is
      // refused, edit mode stays off.
      if (_appContext.AppConfig.KioskMode != KioskModes.Disabled)
      {
        if (!UserSession.Instance.ApplyForAccess(AccessTypes.KioskAdmin, _appContext, this.GetOwnerWindow(), out _, _logger))
        {
          return;
        }
      }

      if (!UserSession.Instance.ApplyForAccess(AccessTypes.Jobs, _appContext, this.GetOwnerWindow(), out _, _logger))
      {
        return;
      }

      // Set before the visibility refresh because that method branches on EditMode.
      ViewModel.EditMode = true;
      RefreshCommandButtonVisibility();
      RefreshCommonHeaderImageList();
      // The stored path is compared case-insensitively with each option's FilePath. With no match
      // or no path, "(None)" is selected.
      var selected_image = ViewModel.HeaderImageList?.FirstOrDefault(option => string.Equals(option.FilePath, ViewModel.HeaderImagePath, StringComparison.CurrentCultureIgnoreCase));
      ViewModel.SelectedHeaderImageName = selected_image?.Name ?? NONE_ITEM;
      _currentPagePresenter.BeginEdit();
    }

    private bool CanSaveChanges()
    {
      return ViewModel.EditMode;
    }

    private void SaveChanges()
    {
      ViewModel.EditMode = false;
      // The selected name is mapped back to a path. "(None)" has no FilePath, so choosing it
      // clears the stored logo path.
      var selected_image = ViewModel.HeaderImageList?.FirstOrDefault(option => option.Name == ViewModel.SelectedHeaderImageName);
      ViewModel.HeaderImagePath = selected_image?.FilePath;
      _jobButtonsManager.CommonHeaderLogoPath = selected_image?.FilePath;

      _currentPagePresenter.SaveChanges();

      // Only when saving from a job page: the menu presenter also saves if it is in edit mode, and
      // it always refreshes its buttons.
      if (_currentPagePresenter is JobButtonsPagePresenter)
      {
        if (_menuPresenter.IsInEditMode)
        {
          _menuPresenter.SaveChanges();
        }

        _menuPresenter.RefreshButtons();
      }

      // The manager is saved once, after every presenter has written its changes.
      _jobButtonsManager.Save();
      RefreshCommandButtonVisibility();
      // Runs after HeaderImagePath is updated, so a newly chosen logo appears and column images
      // are re-allowed or blocked.
      RefreshCommonLogo();
    }

    private bool CanCancelChanges()
    {
      return ViewModel.EditMode;
    }

    private void CancelChanges()
    {
      ViewModel.EditMode = false;
      // HeaderImagePath is left unchanged, so the previous logo stays in use.
      ViewModel.SelectedHeaderImageName = null;

      _currentPagePresenter.CancelChanges();

      // The menu presenter is cancelled only when the edit started on a job page while the menu
      // was also editing, as with PageSelected in edit mode.
      if (_currentPagePresenter is JobButtonsPagePresenter presenter && _menuPresenter.IsInEditMode)
      {
        _menuPresenter.CancelChanges();
      }

      RefreshCommandButtonVisibility();
      RefreshCommonLogo();
    }

    private void RefreshCommonHeaderImageList()
    {
      var files = _jobButtonsManager.GetAvailableImageFiles(JobButtonsImageFolder.CommonImages);
      var options = new List<JobButtonsImageOption>();
      // The list order is "(None)", then each file from the common image folder, then "Browse...".
      options.Add(new JobButtonsImageOption { Name = NONE_ITEM });
      options.AddRange(files.Select(file => new JobButtonsImageOption { Name = file.Name, FilePath = file.FullName }));
      options.Add(new JobButtonsImageOption { Name = BROWSE_ITEM });

      // The selected name is captured and written back after the list is replaced, so the current
      // choice is kept.
      var selected_image = ViewModel.SelectedHeaderImageName;
      ViewModel.HeaderImageList = options;
      ViewModel.SelectedHeaderImageName = selected_image;
    }

    private bool CanMoveToPreviousPage()
    {
      return !ViewModel.EditMode;
    }

    private void SetCurrentPage(IJobButtonsPagePresenter presenter)
    {
      // The timer is turned off on every switch and turned on again only after the new job page's
      // first count update succeeds. The menu page and a failed update both leave it off.
      _buttonUpdateTimer.IsEnabled = false;
      _currentPagePresenter = presenter;
      ViewModel.BackgroundColour = presenter.BackgroundColour;

      if (ReferenceEquals(presenter, _menuPresenter))
      {
        // The menu is recorded as page 0 and gets an empty page label.
        _jobButtonsManager.CurrentPageNumber = MENU_PAGE;
        ViewModel.CurrentPage = _menuPresenter.ViewModel;
        ViewModel.PageNumber = string.Empty;
      }
      else
      {
        var pagePresenter = (JobButtonsPagePresenter)presenter;
        _jobButtonsManager.CurrentPageNumber = pagePresenter.PageNumber;
        ViewModel.CurrentPage = pagePresenter.ViewModel;
        ViewModel.PageNumber = pagePresenter.PageNumber.ToString();

        try
        {
          pagePresenter.UpdateWaitingFileCounts();
          _buttonUpdateTimer.IsEnabled = true;
        }
        catch (Exception ex)
        {
          _logger.LogError(ex, ex.ToString());
        }
      }

      RefreshCommandButtonVisibility();
    }

    /// <summary>
    /// In edit mode only Save and Cancel show. Otherwise, with a menu page, Close shows on the menu
    /// and Menu shows on job pages. Without a menu page, Close always shows.
    /// </summary>
    private void RefreshCommandButtonVisibility()
    {
      if (ViewModel.EditMode)
      {
        ViewModel.ShowCancelButton = true;
        ViewModel.ShowSaveButton = true;
        ViewModel.ShowCloseButton = false;
        ViewModel.ShowMenuButton = false;
      }
      else
      {
        ViewModel.ShowCancelButton = false;
        ViewModel.ShowSaveButton = false;

        if (_jobButtonsManager.UseMenuPage)
        {
          if (ReferenceEquals(_currentPagePresenter, _menuPresenter))
          {
            ViewModel.ShowCloseButton = true;
            ViewModel.ShowMenuButton = false;
          }
          else
          {
            ViewModel.ShowCloseButton = false;
            ViewModel.ShowMenuButton = true;
          }
        }
        else
        {
          ViewModel.ShowCloseButton = true;
          ViewModel.ShowMenuButton = false;
        }
      }
    }

    private void MoveToPreviousPage()
    {
      if (ReferenceEquals(_currentPagePresenter, _menuPresenter))
      {
        // Pages wrap around: from the menu, going back shows the last page.
        SetCurrentPage(_pagePresenters.Last());
        return;
      }

      var pagePresenter = (JobButtonsPagePresenter)_currentPagePresenter;

      if (pagePresenter.PageNumber == 1)
      {
        if (_jobButtonsManager.UseMenuPage)
        {
          SetCurrentPage(_menuPresenter);
          return;
        }

        SetCurrentPage(_pagePresenters.Last());
        return;
      }

      // Page N is at index N - 1, so index N - 2 is the previous page. For example, page 3 gives
      // index 1, which is page 2.
      var previous_page_number = pagePresenter.PageNumber - 2;
      SetCurrentPage(_pagePresenters[previous_page_number]);
    }

    private bool CanMoveToNextPage()
    {
      return !ViewModel.EditMode;
    }

    private void MoveToNextPage()
    {
      if (ReferenceEquals(_currentPagePresenter, _menuPresenter))
      {
        // From the menu, going forward shows page 1.
        SetCurrentPage(_pagePresenters.First());
        return;
      }

      var pagePresenter = (JobButtonsPagePresenter)_currentPagePresenter;

      if (ReferenceEquals(_currentPagePresenter, _pagePresenters.Last()))
      {
        // After the last page comes the menu when it is in use, otherwise page 1.
        if (_jobButtonsManager.UseMenuPage)
        {
          SetCurrentPage(_menuPresenter);
          return;
        }

        SetCurrentPage(_pagePresenters.First());
        return;
      }

      // Page N's successor is at index N. For example, page 2 gives index 2, which is page 3.
      var next_page_number = pagePresenter.PageNumber;
      SetCurrentPage(_pagePresenters[next_page_number]);
    }
    private bool CanShowMenuPage()
    {
      return ViewModel.ShowMenuButton;
    }

    private void ShowMenuPage()
    {
      SetCurrentPage(_menuPresenter);
    }

    private bool CanCloseWindow()
    {
      return !ViewModel.EditMode;
    }

    private void CloseWindow()
    {
      // Cleared before the kiosk check, so it is null even when access is refused and the window
      // stays open.
      SelectedIndex = null;

      if (_appContext.AppConfig.KioskMode != KioskModes.Disabled)
      {
        if (!UserSession.Instance.ApplyForAccess(AccessTypes.KioskAdmin, _appContext, this.GetOwnerWindow(), out _, _logger))
        {
          return;
        }
      }

      _appViewManager.ShowMainView();
    }

    private void SelectCommonHeaderImage(SelectionChangedEventArgs e)
    {
      // Selection changes made while choosing a file are ignored here; the outer call finishes the
      // handling.
      if (_isBrowsingForImage)
      {
        return;
      }

      // FirstOrDefault yields null when the change only removed items, so only a chosen
      // "Browse..." entry opens the chooser.
      var selected_item = e.AddedItems.Cast<JobButtonsImageOption>().FirstOrDefault();

      if (selected_item?.Name == BROWSE_ITEM)
      {
        _isBrowsingForImage = true;

        try
        {
          var existing_name = ViewModel.SelectedHeaderImageName;

          // On success, the list is rebuilt to include the new file before it is selected by name.
          // On cancel, the name captured above is restored.
          if (JobButtonsUtil.ChooseNewImageFile(_jobButtonsManager, JobButtonsImageFolder.CommonImages, out var file, _logger))
          {
            RefreshCommonHeaderImageList();
            ViewModel.SelectedHeaderImageName = file.Name;
          }
          else
          {
            ViewModel.SelectedHeaderImageName = existing_name;
          }
        }
        finally
        {
          // The flag is reset in finally, so a throwing chooser does not leave selection handling
          // switched off.
          _isBrowsingForImage = false;
        }
      }

      // ShowHeaderImage depends on HeaderImagePath, which changes only on save, so the displayed
      // logo does not follow the selection during editing.
      RefreshCommonLogo();

      e.Handled = true;
    }

    private void ButtonUpdateTimer_Tick(object sender, EventArgs e)
    {
      try
      {
        UpdateWaitingFileCounts();
      }
      catch (Exception ex)
      {
        _logger.LogError(ex, ex.ToString());
        _logger.LogWarning("Stopping the button update timer because of an error");
        // After an error, the timer stays stopped until SetCurrentPage turns it on again for a job
        // page.
        _buttonUpdateTimer.Stop();
      }
    }

    private void UpdateWaitingFileCounts()
    {
      // Note: Because the menu page does not display jobs.

      if (_currentPagePresenter is JobButtonsPagePresenter pagePresenter && !pagePresenter.IsInEditMode)
      {
        _logger.LogDebug("Updating job button file counts because the button update timer went off");
        pagePresenter.UpdateWaitingFileCounts();
      }
    }
  }
}
