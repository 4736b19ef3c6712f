/*
 * Presents one page of job buttons. The constructor builds the page view model from the manager's
 * stored page, with one column view model per stored column and one JobButtonPresenter per stored
 * button. BeginEdit switches the page, its columns and its button presenters into edit mode.
 * SaveChanges writes names, header images, background colour and each button's model back into the
 * page and hands it to the manager. CancelChanges restores column names and images from the stored
 * page. Header visibility is recomputed after construction, save, cancel and any toggle of header
 * images.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Windows.Controls;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.UI.Wpf.Framework;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;
using UserControl = System.Windows.Controls.UserControl;

namespace PriraTor.Desktop.JobButtons.UI.Wpf.JobButtons
{

    /// <summary>
    /// Carries the page background colour after a change; the presenter passes BackgroundColour,
    /// which is empty when no colour item is selected.
    /// </summary>
    internal class JobButtonsPageColourChangedEventArgs
    {
        /// <summary>
        /// colour (hex) for the background of the panel
        /// </summary>
        public string NewColour { get; }

        public JobButtonsPageColourChangedEventArgs(string new_colour)
        {
            NewColour = new_colour;
        }
    }

    internal class JobButtonsPagePresenter
        : PresenterBaseDeprecated<JobButtonsPageViewModel, UserControl>, IJobButtonsPagePresenter
    {
        /// <summary>
        /// Raised from OnViewModelPropertyChanged whenever the view model's SelectedColour changes.
        /// </summary>
        public event EventHandler<JobButtonsPageColourChangedEventArgs> BackgroundColourChanged;

        /// <summary>
        /// Sentinel names in the header image list: choosing BROWSE_ITEM opens a file chooser.
        /// NONE_ITEM is the first entry and has no file path, so saving it stores an empty image
        /// path.
        /// </summary>
        private const string BROWSE_ITEM = "Browse...";
        private const string NONE_ITEM = "(None)";
        private readonly AppContext _appContext;
        private readonly ILogger _logger;

        private readonly JobButtonsManager _jobButtonsManager;
        private readonly IJobButtonRunner _jobButtonRunner;
        /// <summary>
        /// Holds one presenter per button across all columns; SaveChanges, CutJobButton and
        /// PasteJobButton find them by Number.
        /// </summary>
        private readonly List<JobButtonPresenter> _jobButtonPresenters;
        /// <summary>
        /// Set to this page's button count times the manager's PageCount, e.g. 12 buttons and 3
        /// pages give 36, and passed to each presenter's BeginEdit.
        /// </summary>
        private int _jobButtonsCount;
        private bool _allowColumnHeaderImages;
        /// <summary>
        /// Guards against re-entry, because setting SelectedHeaderImageName while browsing can
        /// raise another selection change.
        /// </summary>
        private bool _isBrowsingForImage;

        public int PageNumber { get; }

        /// <summary>
        /// hex colour for the button panel background
        /// </summary>
        public string BackgroundColour => ViewModel.SelectedColour?.Colour ?? string.Empty;

        public bool IsInEditMode => ViewModel.EditMode;


        internal JobButtonsPagePresenter(AppContext app_context, JobButtonsManager job_buttons_manager,
            IJobButtonRunner job_button_runner, int page_number,
            Action<int, int> on_move_job_button, 
            ILogger logger)
        {
            // A null context, manager or runner throws; the logger is stored unchecked.
            _appContext = app_context ?? throw new ArgumentNullException(nameof(app_context));
            _jobButtonsManager = job_buttons_manager ?? throw new ArgumentNullException(nameof(job_buttons_manager));
            _jobButtonRunner = job_button_runner ?? throw new ArgumentNullException(nameof(job_button_runner));
            _jobButtonPresenters = new List<JobButtonPresenter>();
            PageNumber = page_number;
            _logger = logger;

            var page = _jobButtonsManager.GetPageByNumber(page_number);
            // The list starts with None, followed by one item per picker colour that uses the same
            // string as both its value and its display text. A stored background colour that is
            // not in the list selects None.
            var colour_list =
                new List<ColourItemViewModel> { ColourItemViewModel.None };
            colour_list.AddRange(_jobButtonsManager.ColourPickerColours
                .Select(c => new ColourItemViewModel(c, c)));

            // build the view model
            ViewModel = new JobButtonsPageViewModel
            {
                Number = page_number,
                ColourPickerColours = colour_list,
                SelectedColour = colour_list
                                     .FirstOrDefault(i => i.Value == page.BackgroundColour) ??
                                 ColourItemViewModel.None,
                ColumnCount = page.Columns.Count
            };

            _jobButtonsCount = 0;
            foreach (var page_column in page.Columns)
            {
                var column_view_model = new JobButtonsColumnViewModel
                {
                    Name = page_column.Name,
                    HeaderImagePath = page_column.ImagePath,
                    SelectedHeaderImageName = string.Empty,
                    ButtonCount = page_column.Buttons.Count
                };
                // The command captures this column's view model, so each column's image selector
                // reports changes for its own column.
                column_view_model.HeaderImageSelectionChanged =
                    new DelegateCommand<SelectionChangedEventArgs>(e =>
                        HeaderImageSelectionChanged(column_view_model, e));

                // iterate through the buttons in every column for this page
                foreach (var page_button in page_column.Buttons)
                {
                    var presenter = new JobButtonPresenter(_appContext, _jobButtonsManager, _jobButtonRunner,
                                    page_button.ButtonNumber,
                                    page_button.Model, on_move_job_button, logger);

                    _jobButtonPresenters.Add(presenter);
                    column_view_model.JobButtons.Add(presenter.ViewModel);
                    _jobButtonsCount++;
                }


                ViewModel.Columns.Add(column_view_model);
            }

            // calculate the total number of buttons in this page
            _jobButtonsCount *= _jobButtonsManager.PageCount;

            // Header visibility is set before the page is first shown.
            RefreshColumnHeaders();

            // Registered against EditMode, the property that CanClearPage reads.
            ViewModel.ClearPage = Register(new DelegateCommand(ClearPage, CanClearPage), nameof(ViewModel.EditMode));
            AttachViewModelEvents();
        }

        protected override void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnViewModelPropertyChanged(sender, e);

            // Only SelectedColour is relayed; other view model changes go just to the base
            // handler.
            switch (e.PropertyName)
            {
                case nameof(ViewModel.SelectedColour):
                    OnBackgroundColourChanged();
                    break;
            }
        }

        private void OnBackgroundColourChanged()
        {
            BackgroundColourChanged?.Invoke(this, new JobButtonsPageColourChangedEventArgs(BackgroundColour));
        }

        public void BeginEdit()
        {
            ViewModel.EditMode = true;
            // The image list is rebuilt before the loop, so the selections below are matched
            // against the files available now.
            RefreshColumnHeaderImageList();

            // iterate the instantiated columns and buttons
            // to mirror the JobButtonManager variables

            foreach (var column_view_model in ViewModel.Columns)
            {
                column_view_model.EditMode = true;
                // Matches by file path, ignoring case; a column with no path, or whose file is not
                // in the list, shows NONE_ITEM.
                var target_option = ViewModel.HeaderImageList?.FirstOrDefault(option =>
                    string.Equals(option.FilePath, column_view_model.HeaderImagePath,
                        StringComparison.CurrentCultureIgnoreCase));
                column_view_model.SelectedHeaderImageName = target_option?.Name ?? NONE_ITEM;
            }

            // show the bounding boxes of the header & buttons
            _jobButtonPresenters.ForEach(p => p.BeginEdit(_jobButtonsCount));
        }


        private bool CanClearPage() => ViewModel.EditMode;

        /// <summary>
        /// Only changes view model and presenter state; the stored page stays as it is until
        /// SaveChanges, and CancelChanges restores it.
        /// </summary>
        private void ClearPage()
        {
            foreach (var column in ViewModel.Columns)
            {
                column.Name = string.Empty;
                column.HeaderImagePath = string.Empty;
                column.SelectedHeaderImageName = NONE_ITEM;
                _jobButtonPresenters.ForEach(p => p.Clear());
            }
        }

        /// <summary>
        /// Stored columns and view model columns are paired by index, which relies on both keeping
        /// the order set in the constructor.
        /// </summary>
        public void SaveChanges(bool skip_edit_check)
        {
            ViewModel.EditMode = false;

            var page = _jobButtonsManager.GetPageByNumber(PageNumber);
            // Stores the selected item's Value, which for the picker colours is the same string as
            // the colour itself.
            page.BackgroundColour = ViewModel.SelectedColour.Value;

            for (var column_number = 0; column_number < page.Columns.Count; column_number++)
            {
                var page_column = page.Columns[column_number];
                var column_view_model = ViewModel.Columns[column_number];

                column_view_model.EditMode = false;
                // The selected name is turned back into a path through HeaderImageList. NONE_ITEM,
                // or a name not in the list, gives an empty path.
                var target_option =
                    ViewModel.HeaderImageList?.FirstOrDefault(option =>
                        option.Name == column_view_model.SelectedHeaderImageName);
                column_view_model.HeaderImagePath = target_option?.FilePath ?? string.Empty;
                page_column.Name = column_view_model.Name;
                page_column.ImagePath = column_view_model.HeaderImagePath;

                foreach (var button in page_column.Buttons)
                {
                    // Each stored button must have a presenter with the same number, or First
                    // throws; the constructor creates one for each button.
                    var presenter =
                        _jobButtonPresenters.First(i => i.Number == button.ButtonNumber);
                    // Commits the presenter's edits, then takes its model as the stored model for
                    // the button.
                    presenter.CommitChanges(skip_edit_check);
                    button.Model = presenter.Save();
                }
            }

            // The whole page is handed to the manager once all columns and buttons have been
            // written into it.
            _jobButtonsManager.UpdatePage(page);
            RefreshColumnHeaders();
        }


        public void CancelChanges()
        {
            ViewModel.EditMode = false;

            var page = _jobButtonsManager.GetPageByNumber(PageNumber);
            var column_number = 0;
            foreach (var column_view_model in ViewModel.Columns)
            {
                column_view_model.EditMode = false;
                // The selected image name is cleared here; BeginEdit selects it again from
                // HeaderImagePath.
                column_view_model.SelectedHeaderImageName = string.Empty;
                // The name and header image go back to the stored page, undoing a clear or rename.
                column_view_model.Name = page.Columns[column_number].Name;
                column_view_model.HeaderImagePath = page.Columns[column_number].ImagePath;
                column_number++;
            }

            _jobButtonPresenters.ForEach(p => p.CancelChanges());
            RefreshColumnHeaders();
        }

        public bool AllowColumnHeaderImages
        {
            get => _allowColumnHeaderImages;
            set
            {
                // Headers are recomputed only when the value actually changes.
                if (value != _allowColumnHeaderImages)
                {
                    _allowColumnHeaderImages = value;
                    RefreshColumnHeaders();
                }
            }
        }
        
        private void HeaderImageSelectionChanged(JobButtonsColumnViewModel column_view_model, SelectionChangedEventArgs e)
        {
            if (_isBrowsingForImage)
            {
                return;
            }

            // Only choosing the Browse entry does anything here; any other choice just updates the
            // bound name.
            if (e.AddedItems?.Cast<JobButtonsImageOption>().FirstOrDefault()?.Name == BROWSE_ITEM)
            {
                _isBrowsingForImage = true;
                try
                {
                    var previous_selected_name = column_view_model.SelectedHeaderImageName;

                    // On success the list is rebuilt so the new file appears, and then it is
                    // selected by name. If the user cancels, the name read at the start of the
                    // handler is put back.
                    if (JobButtonsUtil.ChooseNewImageFile(_jobButtonsManager,
                            JobButtonsImageFolder.ColumnImages, out var new_file, _logger))
                    {
                        RefreshColumnHeaderImageList();
                        column_view_model.SelectedHeaderImageName = new_file.Name;
                    }
                    else
                    {
                        column_view_model.SelectedHeaderImageName = previous_selected_name;
                    }
                }
                finally
                {
                    // Cleared in finally so that an exception from the chooser does not leave
                    // browsing blocked.
                    _isBrowsingForImage = false;
                }
            }
        }
        
        private void RefreshColumnHeaderImageList()
        {
            var files = _jobButtonsManager.GetAvailableImageFiles(JobButtonsImageFolder.ColumnImages);
            var options = new List<JobButtonsImageOption>
            {
                new JobButtonsImageOption { Name = NONE_ITEM }
            };

            options.AddRange(files.Select(file => new JobButtonsImageOption
                { Name = file.Name, FilePath = file.FullName }));
            options.Add(new JobButtonsImageOption { Name = BROWSE_ITEM });

            // save the previous selected name as it gets cleared when the box contents
            // change
            var previous_selections = ViewModel.Columns.ToDictionary(c => c, c => c.SelectedHeaderImageName).ToList();

            // replace the contents of the combo box
            ViewModel.HeaderImageList = options;
            
            // restore the selected name
            foreach (var kv in previous_selections)
            {
                kv.Key.SelectedHeaderImageName = kv.Value;
            }
        }
        
        private void RefreshColumnHeaders()
        {
            // If exactly one column has a name, that name becomes the page-level header and no
            // column shows its own text. For example, names "", "Scan", "" give a single header
            // "Scan", while two or more names, or none, turn the page header off.
            var column_headings = ViewModel.Columns
                .Where(column => !string.IsNullOrEmpty(column.Name)).Select(c => c.Name).ToList();
            if (column_headings.Count == 1)
            {
                ViewModel.ShowSingleColumnHeaderText = true;
                ViewModel.SingleColumnHeaderText = column_headings[0];
            }
            else
            {
                // don't show the combined page column heading
                ViewModel.ShowSingleColumnHeaderText = false;
                ViewModel.SingleColumnHeaderText = string.Empty;
            }

            foreach (var column_view_model in ViewModel.Columns)
            {
                if (AllowColumnHeaderImages)
                {
                    // An image is shown only when images are allowed, the path is set and the file
                    // exists at the time of the refresh.
                    column_view_model.ShowHeaderImage = !string.IsNullOrEmpty(column_view_model.HeaderImagePath) &&
                                                        File.Exists(column_view_model.HeaderImagePath);
                }
                else
                {
                    column_view_model.ShowHeaderImage = false;
                }

                // don't show individual column names if showing the overall page column names
                if (ViewModel.ShowSingleColumnHeaderText || string.IsNullOrEmpty(column_view_model.Name))
                {
                    column_view_model.ShowHeaderText = false;
                }
                else
                {

                    column_view_model.ShowHeaderText = true;
                }
            }
        }

        public void FocusOnButton(int button_index)
        {
            try
            {
                
                // Indices run through the columns in order, e.g. columns of 3 and 4 buttons make
                // index 4 the second button of the second column.
                var buttons = ViewModel.Columns.SelectMany(column => column.JobButtons).ToList();
                
                // First, reset focus for all buttons.
                buttons.ForEach(job_button => job_button.IsFocused = false);

                // Find the button we want to focus on.
                var target_button = buttons.ElementAtOrDefault(button_index);

                if (target_button != null)
                {
                    _logger.LogDebug($"Focusing on button {button_index}");
                    target_button.IsFocused = true;
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown to the caller.
                _logger.LogError("{ex}", ex);
            }
        }
        
        public void UpdateWaitingFileCounts()
        {
            var stopWatch = new Stopwatch();
            stopWatch.Start();
            var updated = false;
            try
            {
                foreach (var presenter in _jobButtonPresenters)
                {
                    // Only presenters that ask for file-count updates are refreshed, and the
                    // timing is logged only if at least one was.
                    if (presenter.RequiresFileCountUpdates)
                    {
                        updated = true;
                        presenter.UpdateFileCount();
                    }
                }
            }
            finally
            {
                stopWatch.Stop();
            }

            if (updated)
            {
                _logger.LogDebug($"Updated all buttons in {stopWatch.ElapsedMilliseconds}ms");
            }
            
        }

        public JobButtonConfiguration CutJobButton(int button_number)
        {
            // Throws if no presenter has this number; the configuration is read before Clear and
            // then returned.
            var presenter = _jobButtonPresenters.First(v => v.Number == button_number);
            var job_button = presenter.JobButton;
            presenter.Clear();
            return job_button;
        }
        
        public void PasteJobButton(JobButtonConfiguration job_button, int at_button_number)
        {
            // The configuration is assigned to the target presenter, and Load refreshes that
            // presenter from it.
            var presenter = _jobButtonPresenters.First(v => v.Number == at_button_number);
            presenter.JobButton = job_button;
            presenter.Load();
        }
    }
}
