/*
 * Drives a paged set of job buttons: a menu page, numbered 0, plus numbered pages, each with its
 * own presenter, only one of them shown at a time. JobButtonsManager holds the persisted state:
 * page count, current page, selected button and header logo path. OnViewAttached loads that state,
 * and running a button, saving and changing page write it back. BeginEdit checks access and puts
 * the current page into edit mode. SaveChanges or CancelChanges end edit mode and also commit or
 * roll back other pages that received buttons moved across pages. A DispatcherTimer refreshes
 * waiting-file counts on the shown numbered page while it is not being edited.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Threading;

using PriraTor;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Jobs;
using PriraTor.Core.Routing;
using PriraTor.Core.Scanning;
using PriraTor.Desktop.Common.Identity;
using PriraTor.Desktop.Jobs;
using PriraTor.Desktop.Jobs.Scanning;
using PriraTor.Desktop.Jobs.ViewManagers;
using PriraTor.Desktop.UI;
using PriraTor.Desktop.UI.Wpf.Extensions;
using PriraTor.UI.Wpf.Framework;

using MediatR;

using Microsoft.Extensions.Logging;

using AppContext = PriraTor.Core.Common.AppContext;
using UserControl = System.Windows.Controls.UserControl;

namespace PriraTor.Desktop.JobButtons.UI.Wpf.JobButtons;

internal class JobButtonsPresenter : PresenterBaseDeprecated<JobButtonsViewModel, UserControl>, IJobButtonRunner
{
    /// <summary>
    /// Page number 0 means the menu page; numbered pages are 1-based, so page N is
    /// _pagePresenters[N - 1].
    /// </summary>
    private const int MENU_PAGE = 0;
    /// <summary>
    /// These two names go first and last in the header image list. Neither carries a FilePath, so
    /// saving with either selected stores an empty logo path.
    /// </summary>
    private const string BROWSE_ITEM = "Browse...";
    private const string NONE_ITEM = "(None)";

    /// <summary>
    /// Only SetCurrentPage turns this on, and only after a numbered page's counts update without
    /// error; its interval is read from the manager when the view attaches.
    /// </summary>
    private readonly DispatcherTimer _buttonUpdateTimer;

    private readonly AppContext _appContext;
    private readonly ILogger _logger;
    private readonly IAppViewManager _appViewManager;
    private readonly JobButtonsManager _jobButtonsManager;
    private readonly JobButtonsMenuPresenter _menuPresenter;
    private readonly List<JobButtonsPagePresenter> _pagePresenters;
    /// <summary>
    /// Zero-based indexes into _pagePresenters for pages, other than the source page, that received
    /// pasted buttons. It may hold duplicates, so readers apply Distinct; save and cancel both
    /// clear it.
    /// </summary>
    private readonly List<int> _otherPagesToSave = new();
    /// <summary>
    /// Holds either _menuPresenter or an entry of _pagePresenters; the casts to
    /// JobButtonsPagePresenter elsewhere depend on that.
    /// </summary>
    private IJobButtonsPagePresenter _currentPagePresenter;
    private readonly IRouteTimeoutMonitor _routeTimeoutMonitor;
    private readonly IMediator _mediator;
    private readonly IMemoryServices _memoryServices;
    /// <summary>
    /// Guards against re-entry, because setting SelectedHeaderImageName while browsing raises the
    /// selection handler again.
    /// </summary>
    private bool _isBrowsingForImage;
    private readonly IEventNotifier _eventNotifier;

    internal JobButtonsPresenter(
        AppContext app_context,
        IAppViewManager app_view_manager,
        IRouteTimeoutMonitor route_timeout_monitor,
        IMediator mediator,
        IEventNotifier event_notifier,
        IMemoryServices memory_services,
        ILogger logger)
    {
        // Only these two dependencies are null-checked; the others are stored as given.
        _appContext = app_context ?? throw new ArgumentNullException(nameof(app_context));
        _appViewManager = app_view_manager ?? throw new ArgumentNullException(nameof(app_view_manager));
        _routeTimeoutMonitor = route_timeout_monitor;
        _mediator = mediator;
        _eventNotifier = event_notifier;
        _memoryServices = memory_services;
        _logger = logger;

        _jobButtonsManager = new JobButtonsManager(app_context, logger);
        _pagePresenters = new List<JobButtonsPagePresenter>();
        _buttonUpdateTimer = new DispatcherTimer();
        _buttonUpdateTimer.Tick += ButtonUpdateTimer_Tick;
        // The timer stays off until a numbered page is shown.
        _buttonUpdateTimer.IsEnabled = false;

        ViewModel = new JobButtonsViewModel();
        ViewModel.WindowText = new AppWindowTitle(_appContext.AppConfig?.ServerSettings?.Name ?? String.Empty).Value;

        _menuPresenter = new JobButtonsMenuPresenter(_jobButtonsManager, logger);
        _menuPresenter.PageSelected += MenuPresenter_PageSelected;
        _menuPresenter.BackgroundColourChanged += PagePresenter_ColourChanged;


        // The second argument names the property that each command's can-execute check reads:
        // EditMode for most, and ShowMenuButton for MainMenu.
        ViewModel.UpdateFileCounts = Register(new DelegateCommand(UpdateWaitingFileCounts, () => { return !ViewModel.EditMode; }), nameof(ViewModel.EditMode));

        ViewModel.EditPage = Register(new DelegateCommand(BeginEdit, CanBeginEdit), nameof(ViewModel.EditMode));
        ViewModel.SaveChanges = Register(new DelegateCommand(SaveChanges, CanSaveChanges), nameof(ViewModel.EditMode));
        ViewModel.CancelChanges = Register(new DelegateCommand(CancelChanges, CanCancelChanges), nameof(ViewModel.EditMode));

        ViewModel.MainMenu = Register(new DelegateCommand(ShowMenuPage, CanShowMenuPage), nameof(ViewModel.ShowMenuButton));
        ViewModel.PreviousPage = Register(new DelegateCommand(MoveToPreviousPage, CanMoveToPreviousPage), nameof(ViewModel.EditMode));
        ViewModel.NextPage = Register(new DelegateCommand(MoveToNextPage, CanMoveToNextPage), nameof(ViewModel.EditMode));

        ViewModel.Close = Register(new DelegateCommand(CloseWindow, CanCloseWindow), nameof(ViewModel.EditMode));

        AttachViewModelEvents();
    }

    #region IViewable members

    public void OnViewAttached()
    {
        // The manager loads first because PageCount, CommonHeaderLogoPath, ButtonUpdateSeconds and
        // CurrentPageNumber, all used below, come from it.
        _jobButtonsManager.Load();
        _menuPresenter.Load();
        LoadSettings();

        _buttonUpdateTimer.Interval = TimeSpan.FromSeconds(_jobButtonsManager.ButtonUpdateSeconds);

        if (_jobButtonsManager.CurrentPageNumber == MENU_PAGE)
        {
            SetCurrentPage(_menuPresenter);
            return;
        }

        // The saved page number is 1-based; ElementAt throws if it is beyond the pages
        // LoadSettings built.
        var presenter = _pagePresenters.ElementAt(_jobButtonsManager.CurrentPageNumber - 1);
        SetCurrentPage(presenter);
        // SelectedButtonIndex counts across all pages, and the modulo gives the position within
        // one page. For example, with 12 buttons per page, index 27 gives 27 % 12 = 3.
        var button_index = _jobButtonsManager.SelectedButtonIndex % _jobButtonsManager.ButtonsPerPage;
        presenter.FocusOnButton(button_index);
    }

    public void OnViewDettached()
    {
        // Only stops a running timer; no state is saved here.
        if (!_buttonUpdateTimer.IsEnabled) return;

        _logger.LogDebug("Stopping button update timer");
        _buttonUpdateTimer.Stop();
    }

    #endregion

    private void LoadSettings()
    {
        ViewModel.HeaderImagePath = _jobButtonsManager.CommonHeaderLogoPath;
        ViewModel.SelectedHeaderImageName = string.Empty;
        ViewModel.HeaderImageSelectionChanged = new DelegateCommand<System.Windows.Controls.SelectionChangedEventArgs>(SelectCommonHeaderImage);

        // Rebuilding discards the old presenters. Each new one gets its 1-based number, the shared
        // manager, this presenter as its button runner, and the move callback.
        _pagePresenters.Clear();

        for (var index = 1; index <= _jobButtonsManager.PageCount; index++)
        {
            var presenter = new JobButtonsPagePresenter(
                _appContext,
                _jobButtonsManager,
                this,
                index,
                OnMoveJobButton,
                _logger
            );
            presenter.BackgroundColourChanged += PagePresenter_ColourChanged;
            _pagePresenters.Add(presenter);
        }

        // Runs after the pages exist, so AllowColumnHeaderImages reaches every one of them.
        RefreshCommonLogo();
    }

    /// <summary>
    /// Button numbers are 1-based across all pages, and page index = (number - 1) / ButtonsPerPage.
    /// With 12 per page, button 12 gives index 0 and button 13 gives index 1. The button is cut
    /// from its source page before it is pasted on the target.
    /// </summary>
    private void OnMoveJobButton(int source_button_number, int target_button_number)
    {
        var source_page_index = (source_button_number - 1) / _jobButtonsManager.ButtonsPerPage;
        var button_configuration = _pagePresenters[source_page_index].CutJobButton(source_button_number);

        var target_page_index = (target_button_number - 1) / _jobButtonsManager.ButtonsPerPage;
        // Another page takes its snapshot before the paste, so that CancelChanges can restore it.
        if (target_page_index != source_page_index && !_pagePresenters[target_page_index].IsInEditMode)
            _pagePresenters[target_page_index].BeginEdit();
        _pagePresenters[target_page_index].PasteJobButton(button_configuration, target_button_number);

        if (target_page_index != source_page_index) // Only need to mark the target page dirty if they are different.
            _otherPagesToSave.Add(target_page_index);
    }

    private void PagePresenter_ColourChanged(object sender, JobButtonsPageColourChangedEventArgs e)
    {
        // Colour changes from pages that are not shown are ignored, so the window background
        // always follows the visible page; the menu presenter raises this event too.
        if (sender != _currentPagePresenter) return;
        ViewModel.BackgroundColour = _currentPagePresenter.BackgroundColour;
    }

    Task IJobButtonRunner.RunAsync(int button_index)
    {
        return RunButtonAsync(button_index);
    }

    /// <summary>
    /// Records and persists the selection before running, so it is kept even if the run fails. Any
    /// exception is logged and swallowed, so the returned task does not fault.
    /// </summary>
    public async Task RunButtonAsync(int button_index)
    {
        try
        {
            SelectedIndex = button_index;
            _jobButtonsManager.SelectedButtonIndex = button_index;
            _jobButtonsManager.Save();

            await JobButtonsUtil.RunJobButtonAsync(
                button_index,
                _appContext,
                _appViewManager,
                _appViewManager.ItemProgressFactory,
                _routeTimeoutMonitor,
                _mediator,
                _appViewManager.WindowHandle,
                _eventNotifier,
                _memoryServices,
                _logger);

            // When the manager is set to advance, focus moves to the new selection's position
            // within the page, using the same modulo as OnViewAttached. The cast assumes a
            // numbered page is shown.
            if (_jobButtonsManager.MoveToNextJobButton)
            {
                if (_jobButtonsManager.TryMoveToNextButton())
                {
                    SelectedIndex = _jobButtonsManager.SelectedButtonIndex;
                    var button_index_ = _jobButtonsManager.SelectedButtonIndex % _jobButtonsManager.ButtonsPerPage;
                    ((JobButtonsPagePresenter)_currentPagePresenter).FocusOnButton(button_index_);
                }
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    private void MenuPresenter_PageSelected(object sender, JobButtonsPageSelectedEventArgs e)
    {
        // PageNumber in the event args is 1-based.
        SetCurrentPage(_pagePresenters[e.PageNumber - 1]);

        if (e.IsEditMode)
        {
            BeginEdit();
        }
    }

    private void RefreshCommonLogo()
    {
        // The logo shows only if the path is non-empty and the file exists. While it shows, pages
        // may not use column header images, so only one kind of header image appears.
        ViewModel.ShowHeaderImage =
            !String.IsNullOrEmpty(ViewModel.HeaderImagePath) &&
            File.Exists(ViewModel.HeaderImagePath);

        _pagePresenters.ForEach(p => { p.AllowColumnHeaderImages = !ViewModel.ShowHeaderImage; });
    }

    #region Header Commands

    private bool CanBeginEdit()
    {
        return !ViewModel.EditMode;
    }

    private void BeginEdit()
    {
        // In kiosk mode, kiosk-admin access must be granted before jobs access. Failing either
        // check returns without entering edit mode.
        if (_appContext.AppConfig.KioskMode != KioskModes.None)
        {
            // Verify user context
            if (!UserSession.Instance.ApplyForAccess(
                    AccessTypes.KioskAdmin,
                    _appContext,
                    this.GetOwnerWindow(),
                    out var expired,
                    _logger))
                return;
        }

        // Verify user context
        if (!UserSession.Instance.ApplyForAccess(
                AccessTypes.Jobs,
                _appContext,
                this.GetOwnerWindow(),
                out var expired2,
                _logger))
            return;

        // EditMode is set first, so the visibility refresh shows Save and Cancel instead of Close
        // and Menu.
        ViewModel.EditMode = true;
        RefreshCommandButtonVisibility();
        // The list is built before the stored path is matched against it, ignoring case. No match,
        // for example an empty path or a missing file, selects "(None)".
        RefreshCommonHeaderImageList();
        var option = ViewModel.HeaderImageList?.FirstOrDefault(option => string.Equals(option.FilePath, ViewModel.HeaderImagePath, StringComparison.CurrentCultureIgnoreCase));
        ViewModel.SelectedHeaderImageName = option?.Name ?? NONE_ITEM;
        _currentPagePresenter.BeginEdit();
    }

    private bool CanSaveChanges()
    {
        return ViewModel.EditMode;
    }

    private void SaveChanges()
    {
        // The header choice is resolved by option name. "(None)", "Browse..." or a list that was
        // never built all give an empty path, which RefreshCommonLogo then hides.
        ViewModel.EditMode = false;

        var header_image_name_and_file_path = ViewModel.HeaderImageList?.FirstOrDefault(option => option.Name == ViewModel.SelectedHeaderImageName);
        ViewModel.HeaderImagePath = header_image_name_and_file_path?.FilePath ?? string.Empty;
        _jobButtonsManager.CommonHeaderLogoPath = header_image_name_and_file_path?.FilePath ?? string.Empty;

        _currentPagePresenter.SaveChanges(false);

        // Other dirty pages and the menu are handled only when a numbered page was being edited.
        // The menu is refreshed afterwards so it picks up changed page colours.
        if (_currentPagePresenter is JobButtonsPagePresenter)
        {
            SaveOtherDirtyPages();

            if (_menuPresenter.IsInEditMode)
            {
                _menuPresenter.SaveChanges(false);
            }

            _menuPresenter.RefreshButtons(); // To update the backgound colour
        }

        // The manager saves once, after every presenter has written its changes into it.
        _jobButtonsManager.Save();
        RefreshCommandButtonVisibility();
        RefreshCommonLogo();
    }

    private bool CanCancelChanges()
    {
        return ViewModel.EditMode;
    }

    private void CancelChanges()
    {
        // Mirrors SaveChanges: first the current page, then pages that received pasted buttons
        // (OnMoveJobButton put them into edit mode), then the menu.
        ViewModel.EditMode = false;
        // HeaderImagePath is left untouched, so RefreshCommonLogo restores the saved logo.
        ViewModel.SelectedHeaderImageName = string.Empty;

        _currentPagePresenter.CancelChanges();

        foreach (var index in _otherPagesToSave.Distinct().ToArray())
            _pagePresenters[index].CancelChanges();
        _otherPagesToSave.Clear();

        if (_currentPagePresenter is JobButtonsPagePresenter && _menuPresenter.IsInEditMode)
            _menuPresenter.CancelChanges();

        RefreshCommandButtonVisibility();
        RefreshCommonLogo();
    }

    private void RefreshCommonHeaderImageList()
    {
        // Options run "(None)", then each file in the common images folder, then "Browse...". The
        // selected name is read before the list is replaced and written back afterwards.
        var header_image_files = _jobButtonsManager.GetAvailableImageFiles(JobButtonsImageFolder.CommonImages);

        var images = new List<JobButtonsImageOption>();
        images.Add(new JobButtonsImageOption() { Name = NONE_ITEM });
        images.AddRange(header_image_files.Select(file => new JobButtonsImageOption() { Name = file.Name, FilePath = file.FullName }));
        images.Add(new JobButtonsImageOption() { Name = BROWSE_ITEM });

        var selected_path = ViewModel.SelectedHeaderImageName;
        ViewModel.HeaderImageList = images;
        ViewModel.SelectedHeaderImageName = selected_path;
    }

    #endregion

    #region Page commands

    private bool CanMoveToPreviousPage()
    {
        return !ViewModel.EditMode;
    }

    /// <summary>
    /// The timer is disabled first and re-enabled only if the new numbered page updates its counts
    /// without error; on the menu page it stays off. The page number is written to the manager but
    /// not saved here.
    /// </summary>
    private void SetCurrentPage(IJobButtonsPagePresenter presenter)
    {
        _buttonUpdateTimer.IsEnabled = false;
        _currentPagePresenter = presenter;
        ViewModel.BackgroundColour = presenter.BackgroundColour;

        if (presenter == _menuPresenter)
        {
            _jobButtonsManager.CurrentPageNumber = MENU_PAGE;
            ViewModel.CurrentPage = _menuPresenter.ViewModel;
            ViewModel.PageNumber = String.Empty;
        }
        else
        {
            var page = (JobButtonsPagePresenter)presenter;
            _jobButtonsManager.CurrentPageNumber = page.PageNumber;

            ViewModel.CurrentPage = page.ViewModel;
            ViewModel.PageNumber = page.PageNumber.ToString();

            try
            {
                page.UpdateWaitingFileCounts();
                _buttonUpdateTimer.IsEnabled = true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        RefreshCommandButtonVisibility();
    }

    /// <summary>
    /// In edit mode, Save and Cancel show. With a menu page, Close shows on the menu and the Menu
    /// button shows on numbered pages. Without a menu page, Close always shows.
    /// </summary>
    private void RefreshCommandButtonVisibility()
    {
        if (ViewModel.EditMode)
        {
            ViewModel.ShowCancelButton = true;
            ViewModel.ShowSaveButton = true;
            ViewModel.ShowCloseButton = false;
            ViewModel.ShowMenuButton = false;
            return;
        }

        ViewModel.ShowCancelButton = false;
        ViewModel.ShowSaveButton = false;

        if (_jobButtonsManager.UseMenuPage)
        {
            if (_currentPagePresenter == _menuPresenter)
            {
                ViewModel.ShowCloseButton = true;
                ViewModel.ShowMenuButton = false;
                return;
            }

            ViewModel.ShowCloseButton = false;
            ViewModel.ShowMenuButton = true;
            return;
        }

        ViewModel.ShowCloseButton = true;
        ViewModel.ShowMenuButton = false;
    }

    /// <summary>
    /// Wraps around. The menu goes to the last page, and page 1 goes to the menu if one is used,
    /// otherwise to the last page. Any other page goes to index PageNumber - 2, so page 3 goes to
    /// index 1, which is page 2.
    /// </summary>
    private void MoveToPreviousPage()
    {
        if (_currentPagePresenter == _menuPresenter)
        {
            SetCurrentPage(_pagePresenters.Last());
            return;
        }

        var page = (JobButtonsPagePresenter)_currentPagePresenter;

        if (page.PageNumber == 1)
        {
            if (_jobButtonsManager.UseMenuPage)
            {
                SetCurrentPage(_menuPresenter);
                return;
            }

            SetCurrentPage(_pagePresenters.Last());
            return;
        }

        var index = page.PageNumber - 2;
        SetCurrentPage(_pagePresenters[index]);
    }

    private bool CanMoveToNextPage()
    {
        return !ViewModel.EditMode;
    }

    /// <summary>
    /// From the last page this goes to the menu if one is used, otherwise to the first page.
    /// Otherwise the 1-based PageNumber is the index of the next page, so page 2 goes to index 2,
    /// which is page 3.
    /// </summary>
    private void MoveToNextPage()
    {
        if (_currentPagePresenter == _menuPresenter)
        {
            SetCurrentPage(_pagePresenters.First());
            return;
        }

        var page = (JobButtonsPagePresenter)_currentPagePresenter;

        if (_currentPagePresenter == _pagePresenters.Last())
        {
            if (_jobButtonsManager.UseMenuPage)
            {
                SetCurrentPage(_menuPresenter);
                return;
            }

            SetCurrentPage(_pagePresenters.First());
            return;
        }

        var index = page.PageNumber;
        SetCurrentPage(_pagePresenters[index]);
    }

    private bool CanShowMenuPage()
    {
        return ViewModel.ShowMenuButton;
    }

    private void ShowMenuPage()
    {
        SetCurrentPage(_menuPresenter);
    }

    public int? SelectedIndex { get; private set; }

    private bool CanCloseWindow()
    {
        return !ViewModel.EditMode;
    }

    private void CloseWindow()
    {
        // Cleared before the access check, so it stays null even if kiosk access is refused.
        SelectedIndex = null;

        if (_appContext.AppConfig.KioskMode != KioskModes.None)
        {
            // Verify user context
            if (!UserSession.Instance.ApplyForAccess(
                    AccessTypes.KioskAdmin,
                    _appContext,
                    this.GetOwnerWindow(),
                    out var expired,
                    _logger))
                return;
        }

        _appViewManager.ShowMainView();
    }

    #endregion

    #region image options

    private void SelectCommonHeaderImage(System.Windows.Controls.SelectionChangedEventArgs e)
    {
        if (_isBrowsingForImage)
        {
            return;
        }

        // Only the first added item matters. Choosing any option other than "Browse..." just
        // refreshes the logo below, while HeaderImagePath itself changes only on save.
        var add_item = e.AddedItems.Cast<JobButtonsImageOption>().FirstOrDefault();

        if (add_item?.Name == BROWSE_ITEM)
        {
            _isBrowsingForImage = true;

            try
            {
                var previous_selected_header_image = ViewModel.SelectedHeaderImageName;
                // On success the list is rebuilt to include the new file, which is then selected
                // by name; otherwise the earlier selection is restored.
                if (JobButtonsUtil.ChooseNewImageFile(_jobButtonsManager, JobButtonsImageFolder.CommonImages, out var file, _logger))
                {
                    RefreshCommonHeaderImageList();
                    ViewModel.SelectedHeaderImageName = file.Name;
                }
                else
                {
                    ViewModel.SelectedHeaderImageName = previous_selected_header_image;
                }
            }
            finally
            {
                _isBrowsingForImage = false;
            }
        }
        RefreshCommonLogo();

        // Prevent the selection changed event from bubbling up and eventually selecting the link.
        e.Handled = true;
    }

    #endregion

    /// <summary>
    /// After any error the timer stays stopped until SetCurrentPage enables it again.
    /// </summary>
    private void ButtonUpdateTimer_Tick(object sender, EventArgs e)
    {
        try
        {
            UpdateWaitingFileCounts();
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            _logger.LogWarning("Stopping the button update timer because of an error");
            _buttonUpdateTimer.Stop();
        }
    }

    private void UpdateWaitingFileCounts()
    {
        // Counts are not refreshed on the menu page or while the shown page is being edited.
        if (_currentPagePresenter is JobButtonsPagePresenter presenter && !presenter.IsInEditMode)
        {
            _logger.LogDebug("Updating job button file counts because the button update timer went off");
            presenter.UpdateWaitingFileCounts();
        }
    }

    public void SaveOtherDirtyPages()
    {
        // Each page index is saved once, passing true; the list is then emptied so a later save
        // does not repeat them.
        var pages_to_save = _otherPagesToSave.Distinct().ToArray();

        foreach (var index in pages_to_save)
        {
            _pagePresenters[index].SaveChanges(true);
        }

        _otherPagesToSave.Clear();
    }
}
