/*
 * Builds the job button layout from the app configuration and holds it while the app runs. Load
 * checks the layout settings, creates every page with its columns and buttons from flat
 * configuration lists, and then derives the menu page from those pages. Callers get pages and the
 * menu as copies and pass edited pages back through UpdatePage, which also rebuilds the menu
 * buttons. Save flattens the pages back into the same flat lists in the same order, stores them
 * and then removes column logo files that are no longer referenced. Load must run before any page,
 * menu or navigation call, because the page list starts empty.
 */
using System.IO;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Settings;
using PriraTor.IO;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.JobButtons
{
    internal class JobButtonsManager
    {
        /// <summary>
        /// Used when the configured buttons per page is outside 1 to 98.
        /// </summary>
        private const int DEFAULT_BUTTONS_PER_PAGE = 14;

        /// <summary>
        /// Used when the configured columns per page is outside 1 to 9.
        /// </summary>
        private const int DEFAULT_COLUMNS_PER_PAGE = 2;

        /// <summary>
        /// This is relative to the common data folder, and the constructor joins the two into the
        /// header logo directory.
        /// </summary>
        private const string COMMON_HEADER_LOGO_DIRECTORY = @"Job Buttons\Pages";

        private const string COLUMN_LOGO_DIRECTORY = @"Job Buttons\Columns";

        private readonly AppContext _appContext;

        private readonly ILogger _logger;

        private string CommonHeaderLogoDirectory { get; }

        private string ColumnLogoDirectory { get; }

        /// <summary>
        /// Menu page with one button for each entry in Pages. RefreshMenuPageButtons rebuilds its
        /// columns, and callers can change only its background colour.
        /// </summary>
        private JobButtonsMenu Menu { get; } = new();

        /// <summary>
        /// Pages are held in page-number order, so page N sits at index N - 1. GetPageByNumber and
        /// UpdatePage rely on this.
        /// </summary>
        private List<JobButtonsPage> Pages { get; } = new();

        public int ButtonsPerPage { get; private set; }

        public int ColumnsPerPage { get; private set; }

        public int ButtonsPerColumn { get; private set; }

        public int ButtonUpdateSeconds { get; private set; }

        public bool MoveToNextJobButton { get; private set; }

        public int ButtonFontSize { get; private set; }

        public string[] ColourPickerColours { get; private set; } = [];

        public string CommonHeaderLogoPath { get; set; } = string.Empty;

        /// <summary>
        /// Zero stands for the menu page. Load clamps the value to 0..PageCount and raises 0 to 1
        /// when the menu page is off.
        /// </summary>
        public int CurrentPageNumber { get; set; }

        /// <summary>
        /// Zero-based index counted across all pages. Load caps it at PageCount * ButtonsPerPage -
        /// 1.
        /// </summary>
        public int SelectedButtonIndex { get; set; }

        public JobButtonsManager(AppContext app_context, ILogger logger)
        {
            _appContext = app_context ?? throw new ArgumentNullException(nameof(app_context));
            _logger = logger;
            CommonHeaderLogoDirectory = PathUtil.Combine(_appContext.CommonDataFolder, COMMON_HEADER_LOGO_DIRECTORY);
            ColumnLogoDirectory = PathUtil.Combine(_appContext.CommonDataFolder, COLUMN_LOGO_DIRECTORY);
        }

        public void Load()
        {
            // Values are read from the result of DeepClone, not from the configuration object
            // itself.
            var job_buttons_cfg = _appContext.AppConfig.JobButtons.DeepClone();

            UseMenuPage = job_buttons_cfg.UseJobButtonMenuPage;
            ButtonFontSize = job_buttons_cfg.ButtonFontSize;

            ButtonsPerPage = job_buttons_cfg.ButtonsPerPage;
            MoveToNextJobButton = job_buttons_cfg.MoveToNextJobButton;
            // The accepted range is 1 to 98. Any other value is logged and replaced by the default
            // of 14.
            if (ButtonsPerPage <= 0 || ButtonsPerPage >= 99)
            {
                _logger.LogWarning($"{nameof(JobButtonsManager)}: Overriding setting for ButtonsPerPage: {job_buttons_cfg.ButtonsPerPage}");
                ButtonsPerPage = DEFAULT_BUTTONS_PER_PAGE;
            }

            ColumnsPerPage = job_buttons_cfg.ColumnsPerPage;
            if (ColumnsPerPage <= 0 || ColumnsPerPage >= 10)
            {
                _logger.LogWarning($"{nameof(JobButtonsManager)}: Overriding setting for ColumnsPerPage: {job_buttons_cfg.ColumnsPerPage}");
                ColumnsPerPage = DEFAULT_COLUMNS_PER_PAGE;
            }

            // The division is done in floating point so that an uneven split can be detected
            // below. Convert.ToInt32 rounds half to even: 14 / 2 gives 7, 13 / 2 = 6.5 gives 6 and
            // 15 / 2 = 7.5 gives 8. Each column gets exactly ButtonsPerColumn buttons, so those
            // uneven cases give pages of 12 or 16 buttons.
            var buttons_per_column = ButtonsPerPage / (double)ColumnsPerPage;
            ButtonsPerColumn = Convert.ToInt32(buttons_per_column);

            // A fractional part means the rounding above changed the number of buttons on each
            // page. The rounded value is kept and only a warning is logged.
            if (buttons_per_column % 1 != 0)
            {
                _logger.LogWarning($"{nameof(JobButtonsManager)}: ButtonsPerPage doesn't evenly divide by ColumnsPerPage");
            }

            ButtonUpdateSeconds = job_buttons_cfg.ButtonUpdateSeconds;
            // Values below 10 seconds, including zero and negatives, are raised to 10.
            if (ButtonUpdateSeconds < 10)
            {
                _logger.LogWarning($"Setting job button update frequency to the minimum 10 seconds; it was {ButtonUpdateSeconds}");

                ButtonUpdateSeconds = 10;
            }

            CommonHeaderLogoPath = job_buttons_cfg.CommonHeaderLogoPath;

            // Null and empty entries are dropped before the empty check, so a list that holds only
            // blanks also falls back to the defaults.
            ColourPickerColours = job_buttons_cfg.ColourPickerColours.Where(s => !string.IsNullOrEmpty(s)).ToArray();
            if (ColourPickerColours.Length == 0)
            {
                // If the job buttons config doesn't have any colourpicker colours, add some defaults.
                ColourPickerColours = COLOUR_PICKER_COLOURS.ToArray();
            }

            // Create all the job button pages
            var page_count = ButtonsPerPage;
            // These two counters keep running across pages instead of restarting, because the
            // configuration stores column names, logo paths and buttons as single flat lists.
            // Example with 2 columns of 7: page 2 uses columns 2 and 3 and buttons 14 to 27.
            var column_index = 0;
            var job_button_index = 0;
            // The page count equals ButtonsPerPage. Pages is appended to without being cleared, so
            // each call of Load adds a full set of pages.
            for (var p = 0; p < page_count; p++)
            {
                // PageColours index 0 belongs to the menu page, so page p takes entry p + 1. A
                // missing entry gives an empty colour.
                var page = new JobButtonsPage
                {
                    Columns = new(ColumnsPerPage),
                    PageNumber = p + 1,
                    BackgroundColour = job_buttons_cfg.PageColours?.ElementAtOrDefault(p + 1) ?? string.Empty,
                };

                for (var c = 0; c < ColumnsPerPage; c++)
                {
                    var column = new JobButtonsPageColumn
                    {
                        Buttons = new List<JobButtonsPageButton>(ButtonsPerColumn),
                        Name = job_buttons_cfg.ColumnNames?.ElementAtOrDefault(column_index) ?? string.Empty,
                    };

                    var column_logo_path = job_buttons_cfg.ColumnLogoPaths?.ElementAtOrDefault(column_index);
                    // Configuration stores only a file name, which is joined to the column logo
                    // folder here. Save strips the path back to the file name.
                    column.ImagePath = string.IsNullOrEmpty(column_logo_path) ? string.Empty : PathUtil.Combine(ColumnLogoDirectory, column_logo_path);

                    for (var b = 0; b < ButtonsPerColumn; b++)
                    {
                        // ButtonNumber is 1-based and global across pages. A button with no
                        // configuration entry gets a new JobButtonConfiguration.
                        var button = new JobButtonsPageButton
                        {
                            ButtonNumber = job_button_index + 1,
                            Model = job_buttons_cfg.Buttons?.ElementAtOrDefault(job_button_index) ?? new JobButtonConfiguration()
                        };

                        column.Buttons.Add(button);

                        job_button_index += 1;
                    }

                    page.Columns.Add(column);
                    column_index += 1;
                }

                Pages.Add(page);
            }

            // The menu takes PageColours entry 0. Its columns are filled from Pages, so this step
            // has to follow page creation.
            Menu.Columns = new(ColumnsPerPage);
            Menu.BackgroundColour = job_buttons_cfg.PageColours?.ElementAtOrDefault(0) ?? string.Empty;
            RefreshMenuPageButtons();

            // Example with 14 pages: a stored page of 20 becomes 14, -3 becomes 0, and 0 becomes 1
            // when the menu page is not used.
            CurrentPageNumber = Math.Max(0, job_buttons_cfg.JobButtonPage);
            CurrentPageNumber = Math.Min(CurrentPageNumber, PageCount);
            if (CurrentPageNumber == 0 && !UseMenuPage)
            {
                CurrentPageNumber = 1;
            }

            SelectedButtonIndex = Math.Max(0, job_buttons_cfg.JobButtonIndex);
            // Example: 14 pages of 14 buttons cap the index at 195.
            var selected_button_index_max = (PageCount * ButtonsPerPage) - 1;
            SelectedButtonIndex = Math.Min(SelectedButtonIndex, selected_button_index_max);
        }

        /// <summary>
        /// Rebuilds every menu column from the current pages, filling one column before the next.
        /// With 14 pages and 2 columns of 7, pages 1 to 7 go into the first column and pages 8 to
        /// 14 into the second. Each button takes its page's number and colour. Its title is the
        /// page's non-empty column names joined by " - "; failing that, it is "Page N" when any
        /// button on the page is assigned; otherwise the title is empty and the button is disabled.
        /// </summary>
        private void RefreshMenuPageButtons()
        {
            // The columns are cleared first because this method runs again after every UpdatePage.
            Menu.Columns.Clear();

            // Menu buttons correspond 1:1 with other JobButtonPages.
            var page_number = 0;
            for (var c = 0; c < ColumnsPerPage; c++)
            {
                var column = new JobButtonsMenuColumn
                {
                    Buttons = new(ButtonsPerColumn),
                };

                for (var i = 0; i < ButtonsPerColumn && page_number < Pages.Count; i++)
                {
                    // Stops once every page has a button; with a rounded ButtonsPerColumn,
                    // ColumnsPerPage times ButtonsPerColumn can exceed the page count.
                    var page = Pages[page_number];
                    var button = new JobButtonsMenuButton
                    {
                        ButtonNumber = page.PageNumber,
                        Colour = page.BackgroundColour,
                    };

                    var assigned_column_names = page.Columns.Where(c => !string.IsNullOrEmpty(c.Name)).Select(c => c.Name);
                    if (assigned_column_names.Any())
                    {
                        button.Title = string.Join(" - ", assigned_column_names);
                        button.Enabled = true;
                    }
                    else if (page.Buttons.Where(job_buton => job_buton.IsAssigned).Any())
                    {
                        button.Title = $"Page {page.PageNumber}";
                        button.Enabled = true;
                    }
                    else
                    {
                        button.Title = string.Empty;
                        button.Enabled = false;
                    }

                    column.Buttons.Add(button);
                    page_number += 1;
                }

                Menu.Columns.Add(column);
            }
        }

        /// <summary>
        /// Writes the current state into a clone of the stored configuration, puts that clone into
        /// AppConfig and then persists it. Settings that are not assigned here, such as
        /// ButtonFontSize and ButtonUpdateSeconds, keep the values the clone already has. Any
        /// exception is logged and not rethrown, so Save returns normally either way; a failure
        /// before the swap leaves AppConfig unchanged.
        /// </summary>
        public void Save()
        {
            _logger.LogDebug($"{nameof(JobButtonsManager)}: Saving settings and button assignments");

            try
            {
                var job_buttons_cfg = _appContext.AppConfig.JobButtons.DeepClone();

                job_buttons_cfg.Meta.Upgrade();

                // Values from settings view
                job_buttons_cfg.ButtonsPerPage = ButtonsPerPage;
                job_buttons_cfg.ColumnsPerPage = ColumnsPerPage;
                job_buttons_cfg.ColourPickerColours = ColourPickerColours.ToList();
                job_buttons_cfg.CommonHeaderLogoPath = CommonHeaderLogoPath;
                job_buttons_cfg.JobButtonPage = CurrentPageNumber;
                job_buttons_cfg.JobButtonIndex = SelectedButtonIndex;

                // Values from selections view
                job_buttons_cfg.PageColours = new() { Menu.BackgroundColour };
                // The menu colour goes first so that the list lines up with Load, where page p
                // reads entry p + 1.
                job_buttons_cfg.PageColours.AddRange(Pages.Select(page => page.BackgroundColour));

                // Flattening by page and then by column gives the same order as Load's running
                // column_index, so names and logo paths return to the same columns.
                var columns = Pages.SelectMany(page => page.Columns).ToList();

                job_buttons_cfg.ColumnNames = columns.Select(column => column.Name).ToList();
                // Only the file name is kept, and an empty ImagePath gives an empty entry.
                job_buttons_cfg.ColumnLogoPaths = columns.Select(column => Path.GetFileName(column.ImagePath ?? string.Empty)).ToList();

                // Buttons are flattened in page, column and button order, which matches Load's
                // job_button_index.
                var buttons = Pages.SelectMany(page => page.Buttons.Select(button => button.Model));
                job_buttons_cfg.Buttons = buttons.ToList();

                // The calls that follow are given AppConfig, so they see the new job button
                // settings only because this assignment comes first. Unused column images are
                // deleted last, checked against the file names that were just saved.
                _appContext.AppConfig.JobButtons = job_buttons_cfg;

                // Need to update the Selected item uid as the selected item isn't directly saved in XPath settings.
                JobButtonsUtil.ApplySelectedItemUidToJobButtons(_appContext.AppConfig, _logger);

                // Serialise and save the app settings.
                SettingsUtil.SerialiseAndSaveAppSettings(_appContext, _logger);

                // Clean up images that are no longer used.
                DeleteUnusedImageFiles(JobButtonsImageFolder.ColumnImages, job_buttons_cfg.ColumnLogoPaths.Distinct());
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Set only by Load. It decides whether CurrentPageNumber may stay at 0.
        /// </summary>
        public bool UseMenuPage { get; private set; }

        /// <summary>
        /// Returns a copy, so callers can edit it without changing the manager's menu.
        /// </summary>
        public JobButtonsMenu GetMenuPage() => Menu.DeepClone();

        /// <summary>
        /// Only the background colour is taken, because RefreshMenuPageButtons derives the menu
        /// buttons from the pages.
        /// </summary>
        public void UpdateMenuPage(JobButtonsMenu menu)
        {
            Menu.BackgroundColour = menu.BackgroundColour;
        }

        public int PageCount => Pages.Count;

        /// <summary>
        /// page_number is 1-based, so 0 (the menu) or a number above PageCount makes the list
        /// indexer throw. The returned page is a copy, detached from the stored one.
        /// </summary>
        public JobButtonsPage GetPageByNumber(int page_number) => Pages[page_number - 1].DeepClone();

        public void UpdatePage(JobButtonsPage page)
        {
            // The slot is chosen by the incoming page's PageNumber, and a copy is stored so the
            // caller's object stays separate. The menu is rebuilt because button titles and
            // enabled state depend on column names and assignments.
            Pages[page.PageNumber - 1] = page.DeepClone();

            RefreshMenuPageButtons();
        }

        /// <summary>
        /// Maps the folder kind to its directory, falling back to the header folder for unlisted
        /// values. It creates the directory if it is missing, so callers can list it or copy into
        /// it straight away.
        /// </summary>
        private string GetOrCreateImagesFolder(JobButtonsImageFolder image_folder)
        {
            var folder_path = image_folder switch
            {
                JobButtonsImageFolder.CommonImages => CommonHeaderLogoDirectory,
                JobButtonsImageFolder.ColumnImages => ColumnLogoDirectory,
                _ => CommonHeaderLogoDirectory,
            };

            Directory.CreateDirectory(folder_path);
            return folder_path;
        }

        /// <summary>
        /// Get any logo images available for use.
        /// </summary>
        public IEnumerable<FileInfo> GetAvailableImageFiles(JobButtonsImageFolder image_folder)
        {
            try
            {
                var images_folder_path = GetOrCreateImagesFolder(image_folder);
                // Only supported image extensions are kept, sorted by name. The sequence is
                // deferred, so the filter and sort run when the caller enumerates it.
                var files = new DirectoryInfo(images_folder_path).GetFiles().Where(file => IsImageFileTypeSupported(file)).OrderBy(file => file.Name);
                return files;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                // Any error is logged and gives an empty result instead of an exception.
                return Array.Empty<FileInfo>();
            }
        }

        /// <summary>
        /// Add a logo file for the specified file under configured images folder.
        /// <br/>
        /// Depending on the naming strategy, a file with the same name is rejected, overwritten, or the new file gets a versioned name.
        /// </summary>
        public JobButtonsAddImageResult AddImageFile(JobButtonsImageFolder image_folder, FileInfo file_to_copy, JobButtonsImageNamingStratergy naming_strategry, out FileInfo? new_file)
        {
            _logger.LogInformation("Adding image file '" + file_to_copy.FullName + "'");

            // This stays null unless the copy succeeds.
            new_file = null;

            // Unsupported extensions are rejected before the folder is created or touched.
            if (!IsImageFileTypeSupported(file_to_copy))
            {
                _logger.LogWarning("Image file type is not supported");
                return JobButtonsAddImageResult.UnsupportedType;
            }

            var images_folder_path = GetOrCreateImagesFolder(image_folder);
            // The target keeps the source file's name.
            var file_path = Path.Combine(images_folder_path, file_to_copy.Name);

            try
            {
                switch (naming_strategry)
                {
                    // Example: adding logo.png when logo.png already exists returns
                    // FileAlreadyExists and copies nothing.
                    case JobButtonsImageNamingStratergy.None:
                        if (File.Exists(file_path))
                        {
                            _logger.LogWarning($"A file with name '{file_to_copy.Name}' already exists");
                            return JobButtonsAddImageResult.FileAlreadyExists;
                        }

                        _logger.LogInformation("Copying file to '" + file_path + "', Overwite=False");
                        file_to_copy.CopyTo(file_path, false);
                        break;

                    case JobButtonsImageNamingStratergy.Overwrite:
                        _logger.LogInformation("Copying file to '" + file_path + "', Overwite=True");
                        file_to_copy.CopyTo(file_path, true);
                        break;

                    // A new name is generated only when the plain name is already taken.
                    case JobButtonsImageNamingStratergy.AppendSuffix:
                        if (File.Exists(file_path))
                        {
                            var unique_file_path_generator = new UniqueFilePathGenerator(_logger);
                            file_path = unique_file_path_generator.GenerateVersionedFilePath(file_path, 0);
                        }

                        _logger.LogInformation("Copying file to '" + file_path + "', Overwite=False");
                        file_to_copy.CopyTo(file_path, false);
                        break;
                }

                // This points at the path actually used, which differs from the source name after
                // an AppendSuffix rename.
                new_file = new FileInfo(file_path);

                return JobButtonsAddImageResult.Success;
            }
            catch (Exception ex)
            {
                // Copy failures return UnknownError, including a file that appears between the
                // existence check and the copy.
                _logger.LogError("{ex}", ex);
                return JobButtonsAddImageResult.UnknownError;
            }
        }

        /// <summary>
        /// Deletes every file in the folder whose name is not in referenced_file_names, compared
        /// without regard to case. Each deletion is tried on its own, so a file that cannot be
        /// deleted is logged and the rest are still removed; any other error ends the sweep and is
        /// logged.
        /// </summary>
        private void DeleteUnusedImageFiles(JobButtonsImageFolder image_folder, IEnumerable<string> referenced_file_names)
        {
            try
            {
                var images_folder_path = GetOrCreateImagesFolder(image_folder);
                var all_file_names = new DirectoryInfo(images_folder_path).GetFiles();
                foreach (var file in all_file_names.Where(i => !referenced_file_names.Contains(i.Name, StringComparer.InvariantCultureIgnoreCase)))
                {
                    try
                    {
                        _logger.LogInformation($"Deleting unused job button image file '{file.FullName}'");
                        file.Delete();
                    }
                    catch (Exception ex)
                    {
                        _logger.LogWarning($"Unable to delete file '{file.FullName}' Error: {ex.Message}");
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// FileInfo.Extension includes the leading dot, like the list entries. Case is ignored, so
        /// .PNG is accepted.
        /// </summary>
        private bool IsImageFileTypeSupported(FileInfo image_file) => IMAGE_FILE_TYPES.Any(i => string.Equals(i, image_file.Extension, StringComparison.InvariantCultureIgnoreCase));

        /// <summary>
        /// Moves the selection one button forward, but only within the current page. It returns
        /// false when the next index would start a new page or the next button is unassigned.
        /// Example with 14 buttons per page: index 5 moves to 6 if the page button at position 6 is
        /// assigned, while index 13 gives 14, whose remainder of 0 stops the move. Errors are
        /// logged and reported as false.
        /// </summary>
        public bool TryMoveToNextButton()
        {
            try
            {
                //NOTE: The selected button index is zero-indexed to make the math easier. 
                var current_button_index = SelectedButtonIndex;
                _logger.LogDebug($"Selected button index is {current_button_index}");

                var next_button_index = current_button_index + 1;
                // A remainder of 0 means the next index is the first button of another page.
                if (next_button_index % ButtonsPerPage != 0)
                {
                    var current_page_number = CurrentPageNumber;
                    // The page is a copy, read only to check whether the button is assigned.
                    var page = GetPageByNumber(current_page_number);
                    var replacement_page_button_index = next_button_index % ButtonsPerPage;
                    var replacement_job_button = page.Buttons.ElementAt(replacement_page_button_index);
                    if (replacement_job_button.IsAssigned)
                    {
                        _logger.LogDebug($"New selected button index is {next_button_index}");
                        SelectedButtonIndex = next_button_index;
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }

            return false;
        }

        /// <summary>
        /// Extensions accepted for logo images, both when listing and when adding files.
        /// </summary>
        private static readonly string[] IMAGE_FILE_TYPES =
        {
            ".gif",
            ".jpeg",
            ".jpg",
            ".png",
            ".bmp"
        };

        /// <summary>
        /// Default palette that Load copies when the configuration gives no non-empty colours.
        /// </summary>
        public static readonly string[] COLOUR_PICKER_COLOURS =
        {
            "#FFFFFF", "#D8D8D8", "#BFBFBF", "#A5A5A5", "#7F7F7F",
            "#C6D9F0", "#8DB3E2", "#95B3D7", "#548DD4",
            "#DBEEF3", "#B7DDE8", "#92CDDC",

            "#EBF1DD", "#D7E3BC", "#C3D69B", "#9BBB59",
            "#EEECE1", "#DDD9C3", "#C4BD97", "#938953",

            "#F2DCDB", "#E5B9B7", "#D99694", "#F1706C", "#E62F2F",
            "#FDEADA", "#FBD5B5", "#FAC08F",
            "#FFFFCC", "#FFFF99", "#FFFF66",

            "#E5E0EC", "#CCC1D9", "#B2A2C7",
        };
    }
}
