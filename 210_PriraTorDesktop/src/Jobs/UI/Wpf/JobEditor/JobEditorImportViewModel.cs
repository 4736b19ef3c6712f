/*
 * Holds the editable import settings of a job for data binding. These cover the file and folder
 * import profiles, the index source type and text delimiter, enhancement profiles, delete-after
 * options, folder polling and recursion options, and sort modes, plus flags that say which
 * sections are selected, expanded, enabled or visible. Setters only store values through the
 * inherited helpers and apply no range checks, so the code that loads and saves the job owns
 * validation. Assigning SelectedItem sends the selection to at most one of the two profile
 * selections, and each profile collection re-announces itself when its contents change. Commands
 * are assigned from outside and are null until then.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using PriraTor.Collections;
using PriraTor.Configuration.Models;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor
{
    /// <summary>
    /// SetProperty, SetValueProperty and NotifyPropertyChanged are inherited through
    /// JobEditorBaseViewModel. In this class SetProperty is used for reference-typed properties and
    /// SetValueProperty for bools, ints and enums.
    /// </summary>
    internal class JobEditorImportViewModel : JobEditorBaseViewModel
    {
        /// <summary>
        /// Pairs a display name with each SourceType for the index source picker, in menu order.
        /// The first entry is SourceType.None, the same value IndexFileType starts with, so the
        /// default value has a matching entry.
        /// </summary>
        public static readonly ImportSourceValue[] ALL_INPUT_SOURCE_OPTIONS = new[]
        {
            new ImportSourceValue { Name = "(None)", Value = SourceType.None },
            new ImportSourceValue { Name = "Verify KFI", Value = SourceType.VerifyKfi },
            new ImportSourceValue { Name = "Text/CSV", Value = SourceType.TextFile },
            new ImportSourceValue { Name = "XML", Value = SourceType.XmlFile },
            new ImportSourceValue { Name = "XST", Value = SourceType.XstFile },
            new ImportSourceValue { Name = "INI", Value = SourceType.IniFile },
            new ImportSourceValue { Name = "HPS", Value = SourceType.HpsFile },
        };

        private bool _tabVisible;
        /// <summary>
        /// Typed as object because the setter accepts either profile presenter type or any other
        /// object, and stores each of them as is.
        /// </summary>
        private object _selectedItem;

        private string _searchAndRedactProfilesDescription = string.Empty;
        /// <summary>
        /// Defaults to a comma. Whether a delimiter applies is held separately in
        /// AllowsTextDelimiter, so this value is kept even when it does not apply.
        /// </summary>
        private string _textDelimiter = ",";
        private LicenseViewModel _license;
        private string _importFolder = string.Empty;
        private bool _importFromEdrms;

        /// <summary>
        /// The selected, expanded, enabled and visible flags for the file and folder sections are
        /// independent fields. Nothing in this class keeps them consistent with one another, so
        /// callers must set related flags together.
        /// </summary>
        private bool _importSettingsSelected;
        private bool _importFileProcessingSelected;
        private bool _importFileProcessingExpanded;
        private bool _importFileProcessingEnabled;
        private bool _importFileSourcesSelected;
        private bool _importFileSourcesExpanded;
        private bool _importFileSourcesVisible;

        private bool _importFolderProcessingSelected;
        private bool _importFolderProcessingExpanded;
        private bool _importFolderProcessingEnabled;
        private bool _importFolderSourcesSelected;
        private bool _importFolderSourcesExpanded;
        private bool _importFolderSourcesVisible;

        private bool _importFileProfileSelected;
        /// <summary>
        /// SelectedItem resets this together with _importFileProfileSelected, so after any
        /// SelectedItem assignment it is null whenever that flag is false.
        /// </summary>
        private JobEditorImportFileProfilePresenter _selectedImportFileProfile = null;

        private bool _importFolderProfileSelected;
        private JobEditorImportFolderProfilePresenter _selectedImportFolderProfile = null;
        private bool _allowsTextDelimiter;

        /// <summary>
        /// Starts at None, which matches the first InputSources entry.
        /// </summary>
        private SourceType _indexFileType = SourceType.None;
        private string _importFileEnhancementProfile = string.Empty;
        private string _importFolderEnhancementProfile = string.Empty;
        /// <summary>
        /// Starts as an empty array rather than null, so readers can enumerate it before any list
        /// is assigned.
        /// </summary>
        private IReadOnlyList<string> _enhancementProfiles = Array.Empty<string>();
        private bool _importZoneExceptions;
        private bool _allowsImportZoneExceptions;

        private bool _deleteFileAfterImporting;

        private bool _deleteFileAfterProfiling;
        private bool _importFolderKeepPolling;
        /// <summary>
        /// Defaults to 0 until a value is loaded. The setter accepts any int, including zero and
        /// negatives.
        /// </summary>
        private int _importFolderPollingInterval;
        private bool _includeSubFolders;
        private bool _importFolderInfiniteDepth;
        private bool _importFolderRemoveEmptySubFolders;
        private bool _importFolderPromptForNextSubFolders;
        private bool _importFolderPromptForNextFile;
        private int _fileCacheLimit;

        /// <summary>
        /// Both the file and the folder sort pickers use these options, through ImportSortModes.
        /// </summary>
        public static readonly ImportSortValue[] ALL_IMPORT_SORT_OPTIONS = new[]
        {
            new ImportSortValue { Name = "Date Ascending", Value = FileSortModes.DateAsc },
            new ImportSortValue { Name = "Date Descending", Value = FileSortModes.DateDesc },
            new ImportSortValue { Name = "Name Ascending", Value = FileSortModes.FileNameAsc },
            new ImportSortValue { Name = "Name Descending", Value = FileSortModes.FileNameDesc },
        };

        /// <summary>
        /// File imports and folder imports keep separate sort modes, and both are chosen from
        /// ALL_IMPORT_SORT_OPTIONS.
        /// </summary>
        private FileSortModes _importFileSortMode;
        private FileSortModes _importFolderSortMode;

        public bool TabVisible
        {
            get => _tabVisible;
            set => SetValueProperty(ref _tabVisible, value);
        }

        /// <summary>
        /// Sends a selection to at most one profile kind. Both profile flags and both selections
        /// are cleared first, then the one that matches the value's runtime type is set. Example:
        /// assigning a folder presenter leaves SelectedImportFileProfile null and sets
        /// SelectedImportFolderProfile plus ImportFolderProfileSelected; assigning null or any
        /// other object leaves both sides cleared.
        /// </summary>
        public object SelectedItem
        {
            get => _selectedItem;
            set
            {
                // The raw value is stored first, whatever its type, so the property reads back
                // exactly what was assigned, including objects that are not profiles.
                SetProperty(ref _selectedItem, value);

                // This reset runs on every assignment, even when the same item is assigned again,
                // so a selection of the other profile kind never carries over.
                this.ImportFileProfileSelected = false;
                this.SelectedImportFileProfile = null;
                this.ImportFolderProfileSelected = false;
                this.SelectedImportFolderProfile = null;

                if (value is JobEditorImportFileProfilePresenter importFileProfilePresenter)
                {
                    this.SelectedImportFileProfile = importFileProfilePresenter;
                    this.ImportFileProfileSelected = true;
                    // Returning here skips the folder test, so a file presenter never touches the
                    // folder side after the reset above.
                    return;
                }

                if (value is JobEditorImportFolderProfilePresenter importFolderProfilePresenter)
                {
                    this.SelectedImportFolderProfile = importFolderProfilePresenter;
                    this.ImportFolderProfileSelected = true;
                }
            }
        }

        public LicenseViewModel License
        {
            get => _license;
            set => SetProperty(ref _license, value);
        }

        public bool ImportFromEdrms
        {
            get => _importFromEdrms;
            set => SetValueProperty(ref _importFromEdrms, value);
        }

        public bool ImportSettingsSelected
        {
            get => _importSettingsSelected;
            set => SetValueProperty(ref _importSettingsSelected, value);
        }

        public bool ImportFileProcessingSelected
        {
            get => _importFileProcessingSelected;
            set => SetValueProperty(ref _importFileProcessingSelected, value);
        }

        public bool ImportFileProcessingExpanded
        {
            get => _importFileProcessingExpanded;
            set => SetValueProperty(ref _importFileProcessingExpanded, value);
        }

        public bool ImportFileProcessingEnabled
        {
            get => _importFileProcessingEnabled;
            set => SetValueProperty(ref _importFileProcessingEnabled, value);
        }

        public bool ImportFileSourcesSelected
        {
            get => _importFileSourcesSelected;
            set => SetValueProperty(ref _importFileSourcesSelected, value);
        }

        public bool ImportFileSourcesExpanded
        {
            get => _importFileSourcesExpanded;
            set => SetValueProperty(ref _importFileSourcesExpanded, value);
        }

        public bool ImportFileSourcesVisible
        {
            get => _importFileSourcesVisible;
            set => SetValueProperty(ref _importFileSourcesVisible, value);
        }

        public bool ImportFolderProcessingSelected
        {
            get => _importFolderProcessingSelected;
            set => SetValueProperty(ref _importFolderProcessingSelected, value);
        }

        public bool ImportFolderProcessingExpanded
        {
            get => _importFolderProcessingExpanded;
            set => SetValueProperty(ref _importFolderProcessingExpanded, value);
        }

        public bool ImportFolderProcessingEnabled
        {
            get => _importFolderProcessingEnabled;
            set => SetValueProperty(ref _importFolderProcessingEnabled, value);
        }

        public bool ImportFolderSourcesSelected
        {
            get => _importFolderSourcesSelected;
            set => SetValueProperty(ref _importFolderSourcesSelected, value);
        }

        public bool ImportFolderSourcesExpanded
        {
            get => _importFolderSourcesExpanded;
            set => SetValueProperty(ref _importFolderSourcesExpanded, value);
        }

        public bool ImportFolderSourcesVisible
        {
            get => _importFolderSourcesVisible;
            set => SetValueProperty(ref _importFolderSourcesVisible, value);
        }

        public bool ImportFileProfileSelected
        {
            get => _importFileProfileSelected;
            set => SetValueProperty(ref _importFileProfileSelected, value);
        }

        /// <summary>
        /// Get-only, so the collection instance never changes, only its contents. This is why the
        /// constructor can subscribe to it just once.
        /// </summary>
        public ObservableCollection<JobEditorImportFileProfilePresenter> ImportFileProfiles { get; } = new ObservableCollection<JobEditorImportFileProfilePresenter>();

        /// <summary>
        /// On any add, remove, replace, move or reset, raises a change for the collection property
        /// itself, so bindings on the property as a whole re-evaluate.
        /// </summary>
        private void ImportFileProfiles_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => NotifyPropertyChanged(nameof(ImportFileProfiles));

        /// <summary>
        /// Normally set through SelectedItem, which keeps it paired with ImportFileProfileSelected.
        /// Setting it directly does not update that flag.
        /// </summary>
        public JobEditorImportFileProfilePresenter SelectedImportFileProfile
        {
            get => _selectedImportFileProfile;
            set => SetProperty(ref _selectedImportFileProfile, value);
        }

        public bool ImportFolderProfileSelected
        {
            get => _importFolderProfileSelected;
            set => SetValueProperty(ref _importFolderProfileSelected, value);
        }

        public ObservableCollection<JobEditorImportFolderProfilePresenter> ImportFolderProfiles { get; } = new ObservableCollection<JobEditorImportFolderProfilePresenter>();

        /// <summary>
        /// Does the same as the file-profile handler, for the folder collection.
        /// </summary>
        private void ImportFolderProfiles_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => NotifyPropertyChanged(nameof(ImportFolderProfiles));

        /// <summary>
        /// Normally set through SelectedItem, which keeps it paired with
        /// ImportFolderProfileSelected. Setting it directly does not update that flag.
        /// </summary>
        public JobEditorImportFolderProfilePresenter SelectedImportFolderProfile
        {
            get => _selectedImportFolderProfile;
            set => SetProperty(ref _selectedImportFolderProfile, value);
        }

        public string SearchAndRedactProfilesDescription
        {
            get => _searchAndRedactProfilesDescription;
            set => SetProperty(ref _searchAndRedactProfilesDescription, value);
        }

        /// <summary>
        /// Not validated here: an empty or multi-character string is stored as is.
        /// </summary>
        public string TextDelimiter
        {
            get => _textDelimiter;
            set => SetProperty(ref _textDelimiter, value);
        }

        /// <summary>
        /// Assigned from outside and not derived from IndexFileType or TextDelimiter in this class.
        /// </summary>
        public bool AllowsTextDelimiter
        {
            get => _allowsTextDelimiter;
            set => SetValueProperty(ref _allowsTextDelimiter, value);
        }

        public string ImportFolder
        {
            get => _importFolder;
            set => SetProperty(ref _importFolder, value);
        }

        /// <summary>
        /// Every instance exposes the same static array, not a copy of it.
        /// </summary>
        public IReadOnlyList<ImportSourceValue> InputSources { get; } = ALL_INPUT_SOURCE_OPTIONS;

        public SourceType IndexFileType
        {
            get => _indexFileType;
            set => SetValueProperty(ref _indexFileType, value);
        }

        public string ImportFileEnhancementProfile
        {
            get => _importFileEnhancementProfile;
            set => SetProperty(ref _importFileEnhancementProfile, value);
        }

        public string ImportFolderEnhancementProfile
        {
            get => _importFolderEnhancementProfile;
            set => SetProperty(ref _importFolderEnhancementProfile, value);
        }

        /// <summary>
        /// Only assigning a new list is announced. Changes to a list's contents after it was
        /// assigned are not.
        /// </summary>
        public IReadOnlyList<string> EnhancementProfiles
        {
            get => _enhancementProfiles;
            set => SetProperty(ref _enhancementProfiles, value);
        }

        public bool ImportZoneExceptions
        {
            get => _importZoneExceptions;
            set => SetValueProperty(ref _importZoneExceptions, value);
        }

        /// <summary>
        /// Like AllowsTextDelimiter, this is set from outside rather than computed from other
        /// properties here.
        /// </summary>
        public bool AllowsImportZoneExceptions
        {
            get => _allowsImportZoneExceptions;
            set => SetValueProperty(ref _allowsImportZoneExceptions, value);
        }

        public bool DeleteFileAfterImporting
        {
            get => _deleteFileAfterImporting;
            set => SetValueProperty(ref _deleteFileAfterImporting, value);
        }

        public bool DeleteFileAfterProfiling
        {
            get => _deleteFileAfterProfiling;
            set => SetValueProperty(ref _deleteFileAfterProfiling, value);
        }

        public bool ImportFolderKeepPolling
        {
            get => _importFolderKeepPolling;
            set => SetValueProperty(ref _importFolderKeepPolling, value);
        }

        /// <summary>
        /// Stored as given: zero and negative values are not rejected here.
        /// </summary>
        public int ImportFolderPollingInterval
        {
            get => _importFolderPollingInterval;
            set => SetValueProperty(ref _importFolderPollingInterval, value);
        }

        public bool IncludeSubFolders
        {
            get => _includeSubFolders;
            set => SetValueProperty(ref _includeSubFolders, value);
        }

        public bool ImportFolderInfiniteDepth
        {
            get => _importFolderInfiniteDepth;
            set => SetValueProperty(ref _importFolderInfiniteDepth, value);
        }

        public bool ImportFolderRemoveEmptySubFolders
        {
            get => _importFolderRemoveEmptySubFolders;
            set => SetValueProperty(ref _importFolderRemoveEmptySubFolders, value);
        }

        public bool ImportFolderPromptForNextSubFolders
        {
            get => _importFolderPromptForNextSubFolders;
            set => SetValueProperty(ref _importFolderPromptForNextSubFolders, value);
        }

        public bool ImportFolderPromptForNextFile
        {
            get => _importFolderPromptForNextFile;
            set => SetValueProperty(ref _importFolderPromptForNextFile, value);
        }

        /// <summary>
        /// Stored as given, with no bounds applied here.
        /// </summary>
        public int FileCacheLimit
        {
            get => _fileCacheLimit;
            set => SetValueProperty(ref _fileCacheLimit, value);
        }

        /// <summary>
        /// Every instance shares the same static array.
        /// </summary>
        public IReadOnlyList<ImportSortValue> ImportSortModes { get; } = ALL_IMPORT_SORT_OPTIONS;

        public FileSortModes ImportFileSortMode
        {
            get => _importFileSortMode;
            set => SetValueProperty(ref _importFileSortMode, value);
        }

        public FileSortModes ImportFolderSortMode
        {
            get => _importFolderSortMode;
            set => SetValueProperty(ref _importFolderSortMode, value);
        }

        /// <summary>
        /// These command properties have no initializer, so they are null until the owner of the
        /// view model assigns them, and bindings to them have nothing to invoke before that.
        /// </summary>
        public IDelegateCommand ImportProfileAddCommand { get; set; }

        public IDelegateCommand ImportProfileDeleteCommand { get; set; }

        public IDelegateCommand ImportProfileUpCommand { get; set; }

        public IDelegateCommand ImportProfileDownCommand { get; set; }

        public IDelegateCommand EditRenderProfilesCommand { get; set; }

        public IDelegateCommand EditFileTypesCommand { get; set; }

        public IDelegateCommand EditSearchAndRedactProfilesCommand { get; set; }

        public IDelegateCommand BrowseImportFolderCommand { get; set; }

        public IDelegateCommand ResetImportFolderCommand { get; set; }

        /// <summary>
        /// Subscribes once to each collection's change event. Both collections are created with the
        /// instance and can never be replaced, so the handlers never need to be moved to a new
        /// collection.
        /// </summary>
        public JobEditorImportViewModel()
        {
            this.ImportFileProfiles.CollectionChanged += this.ImportFileProfiles_CollectionChanged;
            this.ImportFolderProfiles.CollectionChanged += this.ImportFolderProfiles_CollectionChanged;
        }
    }
}
