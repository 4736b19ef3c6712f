/*
 * Drives one numbered job-buttons page: it loads the stored page from JobButtonsManager, builds
 * the page view model, and creates one JobButtonPresenter per button. The presenter also keeps
 * those button presenters in one flat list spanning all columns. BeginEdit, then either
 * SaveChanges or CancelChanges, form the edit cycle: edits live only in the view models until
 * SaveChanges writes them into the page model and calls UpdatePage. Column view models are paired
 * with model columns by index, and buttons with their presenters by ButtonNumber.
 * RefreshColumnHeaders recomputes header visibility after load, save, cancel and image-permission
 * changes.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using PriraTor.Core.Common;
using PriraTor.Desktop.JobButtons;
using PriraTor.Desktop.UI.Wpf.Extensions;
using PriraTor.UI.Wpf.Framework;
using Window = System.Windows.Window;
using UserControl = System.Windows.Controls.UserControl;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.UI.Wpf.JobButtons
{

    internal class JobButtonsPagePresenter : PresenterBaseDeprecated<JobButtonsPageViewModel, UserControl>, IJobButtonsPagePresenter
    {
        /// <summary>
        /// Sentinel entries placed first and last in the header image list; both have a null
        /// FilePath.
        /// </summary>
        private const string BROWSE_ITEM = "Browse...";
        private const string NONE_ITEM   = "(None)";

        private readonly AppContext               _appContext;
        private readonly ILogger                  _logger;
        private readonly JobButtonsManager        _jobButtonsManager;
        private readonly IJobButtonRunner         _jobButtonRunner;
        private readonly List<JobButtonPresenter> _jobButtonPresenters;
        private          bool                     _allowColumnHeaderImages;
        /// <summary>
        /// Set while the file chooser is open so that selection changes raised by refreshing the
        /// list or restoring a selection are ignored.
        /// </summary>
        private          bool                     _isBrowsingForImage;

        public event EventHandler<JobButtonsPageColourChangedEventArgs> BackgroundColourChanged;

        public int PageNumber { get; }

        public string BackgroundColour
        {
            // Empty string when no colour is selected or the selected item has no Colour.
            get { return ViewModel.SelectedColour?.Colour ?? String.Empty; }
        }

        public bool IsInEditMode
        {
            get { return ViewModel.EditMode; }
        }

        internal JobButtonsPagePresenter(AppContext              app_context,
                                         JobButtonsManager       job_buttons_manager,
                                         IJobButtonRunner        job_button_runner,
                                         int                     page_number,                                        
                                         ILogger                 logger 
                                         )
        {
            if (app_context == null)
            {
                throw new ArgumentNullException(nameof(app_context));
            }

            if (job_buttons_manager == null)
            {
                throw new ArgumentNullException(nameof(job_buttons_manager));
            }

            if (job_button_runner == null)
            {
                throw new ArgumentNullException(nameof(job_button_runner));
            }

            _appContext = app_context;
            _jobButtonsManager = job_buttons_manager;

            _jobButtonRunner = job_button_runner;
            _jobButtonPresenters = new List<JobButtonPresenter>();
            PageNumber = page_number;
            _logger = logger;

            JobButtonsPage page                          = _jobButtonsManager.GetPageByNumber(page_number);
            // The None entry is always first; each manager colour becomes an item whose value and
            // display text are the same string.
            List<ColourItemViewModel> colour_pickerColours = new List<ColourItemViewModel>
                                                             {
                                                                 ColourItemViewModel.None                                                                                              
                                                             };
            colour_pickerColours.AddRange(_jobButtonsManager.ColourPickerColours.Select(c => new ColourItemViewModel(c, c)));

            this.ViewModel = new JobButtonsPageViewModel();
            this.ViewModel.Number = page_number;
            this.ViewModel.ColourPickerColours = colour_pickerColours;
            // Falls back to None when the stored background colour is not in the picker list, so
            // SelectedColour is not left null after construction.
            this.ViewModel.SelectedColour = ViewModel.ColourPickerColours.FirstOrDefault(i => i.Value == page.BackgroundColour) ?? ColourItemViewModel.None;

            this.ViewModel.ColumnCount = page.Columns.Count;
            foreach (JobButtonsPageColumn jobButtonsPageColumn in page.Columns)
            {
                JobButtonsColumnViewModel column_view_model = new JobButtonsColumnViewModel();
                column_view_model.Name = jobButtonsPageColumn.Name;

                column_view_model.HeaderImagePath = jobButtonsPageColumn.ImagePath;
                // Image names are only resolved against HeaderImageList in BeginEdit; until then
                // no selection is held.
                column_view_model.SelectedHeaderImageName = null;
                // The lambda captures this iteration's column_view_model, so each column's command
                // reports its own column.
                column_view_model.HeaderImageSelectionChanged = new DelegateCommand<SelectionChangedEventArgs>
                                                                (
                                                                    e => HeaderImageSelectionChanged(column_view_model, e)
                                                                );

                column_view_model.ButtonCount = jobButtonsPageColumn.Buttons.Count;
                foreach (JobButtonsPageButton jobButtonsPageButton in jobButtonsPageColumn.Buttons)
                {
                    // All button presenters go into one list across columns; SaveChanges later
                    // finds them by Number, so button numbers must be distinct within the page.
                    JobButtonPresenter job_button_presenter = new JobButtonPresenter(_appContext, _jobButtonsManager, _jobButtonRunner, jobButtonsPageButton.ButtonNumber, jobButtonsPageButton.Model, logger);
                    _jobButtonPresenters.Add(job_button_presenter);
                    column_view_model.JobButtons.Add(job_button_presenter.ViewModel);
                }

                this.ViewModel.Columns.Add(column_view_model);
            }

            RefreshColumnHeaders();

            // CanClearPage returns EditMode, so the command is tied to EditMode changes and is
            // available only while editing.
            ViewModel.ClearPage = Register(new DelegateCommand(ClearPage, CanClearPage), nameof(ViewModel.EditMode));

            this.AttachViewModelEvents();
        }

        protected override void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnViewModelPropertyChanged(sender, e);

            // Only a colour selection change is forwarded, passing the new colour string to
            // BackgroundColourChanged subscribers.
            if (e.PropertyName == nameof(ViewModel.SelectedColour))
            {
                OnBackgroundColourChanged();
            }
        }

        private void OnBackgroundColourChanged()
        {
            BackgroundColourChanged?.Invoke(this, new JobButtonsPageColourChangedEventArgs(BackgroundColour));
        }

        public void BeginEdit()
        {
            ViewModel.EditMode = true;

            // The list must be rebuilt before the lookup below, so that the images currently in
            // the folder are available to match.
            RefreshColumnHeaderImageList();
            
            foreach (JobButtonsColumnViewModel view_model in ViewModel.Columns)
            {
                
                view_model.EditMode = true;
                // Matches on full path, ignoring case. A column with a null path matches the first
                // option whose FilePath is null, which is (None). A path that is not in the folder
                // finds no option and also falls back to (None) below.
                JobButtonsImageOption option = ViewModel.HeaderImageList?.FirstOrDefault(option => String.Equals(option.FilePath, view_model.HeaderImagePath, StringComparison.CurrentCultureIgnoreCase));
                view_model.SelectedHeaderImageName = option?.Name ?? NONE_ITEM;
            }

            _jobButtonPresenters.ForEach( p => p.BeginEdit());

        }

        private bool CanClearPage()
        {
            return ViewModel.EditMode;
        }

        /// <summary>
        /// Changes only the view models; the stored page is untouched until SaveChanges.
        /// </summary>
        private void ClearPage()
        {
            foreach (JobButtonsColumnViewModel view_model in ViewModel.Columns)
            {
                view_model.Name = null;
                view_model.HeaderImagePath = null;
                view_model.SelectedHeaderImageName = NONE_ITEM;
                _jobButtonPresenters.ForEach(p => p.Clear());
            }
        }

        public void SaveChanges()
        {
            ViewModel.EditMode = false;

            // The stored page is re-read and updated in place; its column order must match
            // ViewModel.Columns, since both are indexed by i.
            JobButtonsPage page = _jobButtonsManager.GetPageByNumber(PageNumber);
            page.BackgroundColour = ViewModel.SelectedColour.Value;

            for (int i = 0; i < page.Columns.Count; i++)
            {
                JobButtonsPageColumn model           = page.Columns[i];
                JobButtonsColumnViewModel view_model = ViewModel.Columns[i];

                view_model.EditMode = false;
                // Turns the chosen name back into a path. Picking (None), or having no matching
                // option or no list, gives a null path and clears the column image.
                var option = ViewModel.HeaderImageList?.FirstOrDefault(option => option.Name == view_model.SelectedHeaderImageName);
                view_model.HeaderImagePath = option?.FilePath;

                model.Name = view_model.Name;
                model.ImagePath = view_model.HeaderImagePath;
                
                foreach (JobButtonsPageButton button in model.Buttons)
                {
                    // First throws if no presenter has this button number. CommitChanges runs
                    // before Save so that Save returns the committed model.
                    JobButtonPresenter button_presenter = _jobButtonPresenters.First(i => i.Number == button.ButtonNumber);
                    button_presenter.CommitChanges();
                    button.Model = button_presenter.Save();
                }

            }

            _jobButtonsManager.UpdatePage(page);
            // Re-run after saving so that the header visibility reflects the new names and image
            // paths.
            RefreshColumnHeaders();
        }

        public void CancelChanges()
        {
            ViewModel.EditMode = false;

            JobButtonsPage page = _jobButtonsManager.GetPageByNumber(PageNumber);
            int column_index = 0;
            // Restores each column from the stored page by position, and resets
            // SelectedHeaderImageName to null as in the constructor.
            foreach (JobButtonsColumnViewModel view_model in ViewModel.Columns)
            {
                view_model.EditMode = false;
                view_model.SelectedHeaderImageName = null;
                view_model.Name = page.Columns[column_index].Name;
                view_model.HeaderImagePath = page.Columns[column_index].ImagePath;
                column_index++;
            }

            _jobButtonPresenters.ForEach( p => p.CancelChanges());
            RefreshColumnHeaders();
        }

        public bool AllowColumnHeaderImages
        {
            get { return _allowColumnHeaderImages; }
            set
            {
                // Headers are recomputed only on an actual change of the flag.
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

            // Only the Browse... entry needs handling here; picking a named image or (None) is
            // taken from the binding of SelectedHeaderImageName.
            if (e.AddedItems?.Cast<JobButtonsImageOption>().FirstOrDefault()?.Name == BROWSE_ITEM)
            {
                _isBrowsingForImage = true;

                try
                {
                    // Captured before the dialog opens so that a cancelled choice can put back the
                    // same selection.
                    string previous_image_name = column_view_model.SelectedHeaderImageName;

                    if (JobButtonsUtil.ChooseNewImageFile(_jobButtonsManager, JobButtonsImageFolder.ColumnImages, out FileInfo file, _logger))
                    {
                        // The list is rebuilt first so that the new file's name exists as an
                        // option before it is selected.
                        RefreshColumnHeaderImageList();
                        column_view_model.SelectedHeaderImageName = file.Name;
                    }
                    else
                    {
                        column_view_model.SelectedHeaderImageName = previous_image_name;
                    }
                }
                finally
                {
                    // Clears the flag even if the chooser throws, so later selections are not
                    // ignored for good.
                    _isBrowsingForImage = false;
                }
            }
        }

        /// <summary>
        /// Builds the choices in a fixed order. For example, folder files a.png and b.png give
        /// [(None), a.png, b.png, Browse...]; each file option stores its name and full path.
        /// </summary>
        private void RefreshColumnHeaderImageList()
        {
            IEnumerable<FileInfo> available_images = _jobButtonsManager.GetAvailableImageFiles(JobButtonsImageFolder.ColumnImages);

            List<JobButtonsImageOption> model = new List<JobButtonsImageOption>();
            model.Add(new JobButtonsImageOption{Name = NONE_ITEM});
            model.AddRange(available_images.Select(file => new JobButtonsImageOption { Name = file.Name, FilePath = file.FullName }));
            model.Add(new JobButtonsImageOption{Name = BROWSE_ITEM});

            // Remember the current selections, as replacing the HeaderImageList resets them.
            List<KeyValuePair<JobButtonsColumnViewModel, string>> selected_images =
                ViewModel.Columns.ToDictionary(c => c, c => c.SelectedHeaderImageName).ToList();

            ViewModel.HeaderImageList = model;

            foreach (KeyValuePair<JobButtonsColumnViewModel, string> kvp in selected_images)
            {
                kvp.Key.SelectedHeaderImageName = kvp.Value;
            }
        }

        private void RefreshColumnHeaders()
        {
            // Names the columns that have a header text. When exactly one column has a name, it
            // becomes the page-wide single header and per-column text is hidden for every column.
            // For example, names [null, "Jobs", ""] give the single header "Jobs", while ["A",
            // "B"] show each column's own text.
            List<string> valueColumnHeaders = ViewModel.Columns.Where(column => !String.IsNullOrEmpty(column.Name)).Select(c => c.Name).ToList();

            if (valueColumnHeaders.Count == 1)
            {
                ViewModel.ShowSingleColumnHeaderText = true;
                ViewModel.SingleColumnHeaderText = valueColumnHeaders[0];
            }
            else
            {
                ViewModel.ShowSingleColumnHeaderText = false;
                ViewModel.SingleColumnHeaderText = null;
            }

            foreach (JobButtonsColumnViewModel column_view_model in ViewModel.Columns)
            {
                if (AllowColumnHeaderImages)
                {
                    // The image is shown only when images are allowed and the file exists on disk
                    // at the time of this refresh.
                    column_view_model.ShowHeaderImage = !String.IsNullOrEmpty(column_view_model.HeaderImagePath) && System.IO.File.Exists(column_view_model.HeaderImagePath);
                }
                else
                {
                    column_view_model.ShowHeaderImage = false;
                }

                if (ViewModel.ShowSingleColumnHeaderText || String.IsNullOrEmpty(column_view_model.Name))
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
                // Flattens buttons in column order: with columns of 3 and 2 buttons, index 4 is
                // the second button of the second column.
                var buttons = ViewModel.Columns.SelectMany(column => column.JobButtons).ToList();

                // Every button is unfocused first so at most one stays focused; an out-of-range
                // index leaves none focused.
                buttons.ForEach(job_button => job_button.IsFocused = false);

                JobButtonViewModel? job_button = buttons.ElementAtOrDefault(button_index);

                if (job_button != null)
                {
                    _logger.LogDebug($"Focusing on button {button_index}");

                    job_button.IsFocused = true;
                }
            }
            catch (Exception e)
            {
                // Any failure is logged and swallowed, so a focus request does not throw to the
                // caller.
                _logger.LogError(e, e.ToString());
            }
        }

        public void UpdateWaitingFileCounts()
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();

            bool updated_buttons = false;

            try
            {
                foreach (var job_button_presenter in _jobButtonPresenters)
                {
                    // Only buttons that report a need for file counts are updated; the timing is
                    // logged only when at least one was.
                    if (job_button_presenter.RequiresFileCountUpdates)
                    {
                        updated_buttons = true;
                        job_button_presenter.UpdateFileCount();
                    }
                }
            }
            finally
            {
                stopwatch.Stop();
            }

            if (updated_buttons)
            {
                _logger.LogDebug($"Updated all buttons in {stopwatch.ElapsedMilliseconds}ms");
            }
        }
    }
}
