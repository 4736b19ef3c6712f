/*
 * Backs the import part of the job editor: file and folder import profile lists, the current
 * selection, and options for the text delimiter, index file type, enhancement profiles, folder
 * polling, subfolder handling, file deletion and sort order. The two static option arrays feed
 * InputSources and ImportSortModes. The constructor wires both profile collections so that any
 * change to their contents is announced again as a change of the collection property itself.
 * SelectedItem is the one setter with logic: it takes whatever object the view selects and turns
 * it into either a file-profile or a folder-profile selection, clearing the other. The commands
 * are settable slots filled in by other code.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using PriraTor.Configuration.Models;
using PriraTor.Desktop.Jobs.UI.Wpf.JobEditor.Presenters;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor.ViewModels
{
    /// <summary>
    /// Closes the generic enum wrapper over SourceType so option lists can be declared with a
    /// concrete type; Name carries the display text and Value the enum.
    /// </summary>
    internal class ImportSourceValue : JobEditorEnumWrapper<SourceType>
    {
    }

    /// <summary>
    /// Same wrapper closed over FileSortModes for the sort-order choices.
    /// </summary>
    internal class ImportSortValue : JobEditorEnumWrapper<FileSortModes>
    {
    }

    internal class JobEditorImportViewModel : JobEditorBaseViewModel
    {
        /// <summary>
        /// Pairs a display label with each SourceType, and InputSources returns them in this order.
        /// The array reference is readonly but its entries are not, and every instance exposes this
        /// same array, so the entries are shared rather than copied.
        /// </summary>
        public static readonly ImportSourceValue[] ALL_INPUT_SOURCE_OPTIONS =
        {
            new ImportSourceValue {Name = "(None)", Value = SourceType.None},
            new ImportSourceValue { Name = "Verify KFI", Value = SourceType.Kfi },
            new ImportSourceValue { Name = "Text/CSV",  Value = SourceType.Text },
            new ImportSourceValue {Name = "XML", Value = SourceType.XML},
            new ImportSourceValue { Name = "XST", Value = SourceType.XST },
            new ImportSourceValue {Name = "INI", Value = SourceType.Ini},
            new ImportSourceValue { Name = "HPS", Value = SourceType.Hps }
        };

        /// <summary>
        /// Four sort choices, by date or by file name, each ascending or descending; every instance
        /// shares this array through ImportSortModes.
        /// </summary>
        public static readonly ImportSortValue[] ALL_IMPORT_SORT_OPTIONS =
            {
                new ImportSortValue{Name = "Date Ascending", Value = FileSortModes.DateTimeAscending},
                new ImportSortValue{Name = "Date Descending", Value = FileSortModes.DateTimeDescending},
                new ImportSortValue{Name = "Name Ascending", Value = FileSortModes.FileNameAscending},
                new ImportSortValue{Name = "Name Descending", Value = FileSortModes.FileNameDescending}
            };

        private bool _tabVisible;
        private object _selectedItem;
        /// <summary>
        /// Starts as a comma, so a new view model already has a delimiter before any settings are
        /// loaded into it.
        /// </summary>
        private string _textDelimiter = ",";

        private LicenseViewModel _license;
        private bool _importFromEdrms;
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
        /// The SelectedItem setter keeps this in step with _importFileProfileSelected. The public
        /// setters of both can also be called directly, which bypasses that pairing.
        /// </summary>
        private JobEditorImportFileProfilePresenter _selectedImportFileProfile;

        private bool _importFolderProfileSelected;
        private JobEditorImportFolderProfilePresenter _selectedImportFolderProfile;

        private string _searchAndRedactProfilesDescription;

        private bool _allowsTextDelimiter;
        private string _importFolder;
        private SourceType _indexFileType;
        private bool _importZoneExceptions;
        private bool _allowsImportZoneExceptions;
        private bool _deleteFileAfterImporting;
        private bool _deleteFileAfterProfiling;
        private string _importFileEnhancementProfile;
        private string _importFolderEnhancementProfile;
        private IReadOnlyList<string> _enhancementProfiles;
        private bool _importFolderKeepPolling;
        private int _importFolderPollingInterval;
        private bool _includeSubFolders;
        private bool _importFolderInfiniteDepth;
        private bool _importFolderRemoveEmptySubFolders;
        private bool _importFolderPromptForNextSubFolders;
        private bool _importFolderPromptForNextFile;
        private int _fileCacheLimit;
        private FileSortModes _importFileSortMode;
        private FileSortModes _importFolderSortMode;

        public bool TabVisible
        {
            get => _tabVisible;
            set => SetValueProperty(ref _tabVisible, value);
        }

        /// <summary>
        /// Typed as object because the selected entry may be a file profile presenter, a folder
        /// profile presenter or something else; the setter maps it onto the typed selection
        /// properties below.
        /// </summary>
        public object SelectedItem
        {
            get => _selectedItem;
            set
            {
                SetProperty(ref _selectedItem, value);

                // Both selections are cleared first on every assignment, even when the value is
                // unchanged, so at most one kind of profile is marked selected. Selecting a folder
                // profile after a file profile therefore does not leave the file profile set.
                ImportFileProfileSelected = false;
                SelectedImportFileProfile = null;

                ImportFolderProfileSelected = false;
                SelectedImportFolderProfile = null;

                // Each presenter is assigned before its flag, so when the flag turns true the
                // matching presenter is already in place. Null or any other type of item leaves
                // both flags false and both presenters null.
                if (value is JobEditorImportFileProfilePresenter importFileProfile)
                {
                    SelectedImportFileProfile = importFileProfile;
                    ImportFileProfileSelected = true;
                }
                else if (value is JobEditorImportFolderProfilePresenter importFolderProfile)
                {
                    SelectedImportFolderProfile = importFolderProfile;
                    ImportFolderProfileSelected = true;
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
        /// Get-only and created in the constructor, so the CollectionChanged subscription made
        /// there stays attached for the life of the view model.
        /// </summary>
        public ObservableCollection<JobEditorImportFileProfilePresenter> ImportFileProfiles { get; }

        /// <summary>
        /// Raises a change for the collection property on every add, remove, move, replace or
        /// reset, so anything watching the property rather than the collection also refreshes.
        /// </summary>
        private void ImportFileProfiles_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            NotifyPropertyChanged(nameof(ImportFileProfiles));
        }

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

        public ObservableCollection<JobEditorImportFolderProfilePresenter> ImportFolderProfiles { get; }

        /// <summary>
        /// Folder counterpart of ImportFileProfiles_CollectionChanged, hooked to
        /// ImportFolderProfiles in the constructor.
        /// </summary>
        private void ImportFolderProfiles_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            NotifyPropertyChanged(nameof(ImportFolderProfiles));
        }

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
        /// Not validated here: null, empty or multi-character values are stored as given; the comma
        /// default comes from the field initialiser.
        /// </summary>
        public string TextDelimiter
        {
            get => _textDelimiter;
            set => SetProperty(ref _textDelimiter, value);
        }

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
        /// The labelled SourceType options are exposed separately through InputSources.
        /// </summary>
        public SourceType IndexFileType
        {
            get => _indexFileType;
            set => SetValueProperty(ref _indexFileType, value);
        }

        /// <summary>
        /// Set once in the constructor to the shared ALL_INPUT_SOURCE_OPTIONS array.
        /// </summary>
        public IReadOnlyList<ImportSourceValue> InputSources { get; }

        public bool ImportZoneExceptions
        {
            get => _importZoneExceptions;
            set => SetValueProperty(ref _importZoneExceptions, value);
        }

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

        public IReadOnlyList<string> EnhancementProfiles
        {
            get => _enhancementProfiles;
            set => SetProperty(ref _enhancementProfiles, value);
        }

        public bool ImportFolderKeepPolling
        {
            get => _importFolderKeepPolling;
            set => SetValueProperty(ref _importFolderKeepPolling, value);
        }

        /// <summary>
        /// Stores any int as given; no range check is made here, so zero or negative values pass
        /// through.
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
        /// No bounds are applied here either; any int is accepted.
        /// </summary>
        public int FileCacheLimit
        {
            get => _fileCacheLimit;
            set => SetValueProperty(ref _fileCacheLimit, value);
        }

        public FileSortModes ImportFileSortMode
        {
            get => _importFileSortMode;
            set => SetValueProperty(ref _importFileSortMode, value);
        }

        /// <summary>
        /// Set once in the constructor to the shared ALL_IMPORT_SORT_OPTIONS array.
        /// </summary>
        public IReadOnlyList<ImportSortValue> ImportSortModes { get; }

        public FileSortModes ImportFolderSortMode
        {
            get => _importFolderSortMode;
            set => SetValueProperty(ref _importFolderSortMode, value);
        }

        /// <summary>
        /// These command slots stay null until other code assigns them; this class never invokes
        /// them.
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
        /// Creates both profile collections and subscribes their handlers before anything can add
        /// items, so no early change goes unannounced. It then points the option lists at the
        /// shared static arrays.
        /// </summary>
        public JobEditorImportViewModel()
        {
            ImportFileProfiles = new ObservableCollection<JobEditorImportFileProfilePresenter>();
            ImportFileProfiles.CollectionChanged += ImportFileProfiles_CollectionChanged;

            ImportFolderProfiles = new ObservableCollection<JobEditorImportFolderProfilePresenter>();
            ImportFolderProfiles.CollectionChanged += ImportFolderProfiles_CollectionChanged;

            InputSources = ALL_INPUT_SOURCE_OPTIONS;
            ImportSortModes = ALL_IMPORT_SORT_OPTIONS;
        }
    }
}
