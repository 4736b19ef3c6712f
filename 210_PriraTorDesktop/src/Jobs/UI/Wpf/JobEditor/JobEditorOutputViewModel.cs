/*
 * Holds the state of a job editor's output tab for data binding: output folder and target, KFI and
 * upload types, file-naming rules, file type, page discarding, resolution and license flags. Many
 * settings come as a value plus a separate ...Enabled flag, so the code that fills this object can
 * switch a control on or off apart from its value. Value-typed properties write through
 * SetValueProperty and reference-typed ones through SetProperty, both reached through
 * JobEditorBaseViewModel. The four commands are plain settable properties that stay null until the
 * owner assigns them. The class computes nothing and keeps no rule between its fields.
 */
using PriraTor.Configuration.Models;
using PriraTor.UI.Wpf.Framework;
using System;
using System.Collections.Generic;

namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor
{
    internal class JobEditorOutputViewModel : JobEditorBaseViewModel
    {
        private bool _tabVisible;

        /// <summary>
        /// Starts as an empty string rather than null, so bindings and string checks see "" before
        /// any folder is chosen.
        /// </summary>
        private string _outputFolder = string.Empty;
        /// <summary>
        /// List fields here start as empty lists rather than null, so a view bound before the owner
        /// fills them gets an empty list.
        /// </summary>
        private List<OutputTargetOption> _outputTargets = new List<OutputTargetOption>();
        private OutputTargetOption _selectedOutputTarget;

        public bool TabVisible
        {
            get { return _tabVisible; }
            set { SetValueProperty(ref _tabVisible, value); }
        }

        public string OutputFolder
        {
            get
            {
                return _outputFolder;
            }
            set
            {
                base.SetProperty(ref _outputFolder, value);
            }
        }

        /// <summary>
        /// Both folder commands are only holders; the work they do is set up by whoever assigns
        /// them.
        /// </summary>
        public IDelegateCommand SelectOutputFolderCommand { get; set; }
        public IDelegateCommand ResetOutputFolderCommand { get; set; }

        /// <summary>
        /// Assigning a new list goes through SetProperty, but adding to or removing from the
        /// returned List&lt;T&gt; in place never passes through the setter.
        /// </summary>
        public List<OutputTargetOption> OutputTargets
        {
            get
            {
                return _outputTargets;
            }
            set
            {
                base.SetProperty(ref _outputTargets, value);
            }
        }

        /// <summary>
        /// The setter accepts any instance, including null or one that is not in OutputTargets.
        /// </summary>
        public OutputTargetOption SelectedOutputTarget
        {
            get
            {
                return _selectedOutputTarget;
            }
            set
            {
                base.SetProperty(ref _selectedOutputTarget, value);
            }
        }

        /// <summary>
        /// AdvancedCommand and AdvancedCommandEnabled are separate, so the enabled flag has to be
        /// set on its own; nothing here derives it from the command.
        /// </summary>
        public IDelegateCommand AdvancedCommand { get; set; }

        private bool _advancedCommandEnabled;

        public bool AdvancedCommandEnabled
        {
            get
            {
                return _advancedCommandEnabled;
            }
            set
            {
                SetValueProperty(ref _advancedCommandEnabled, value);
            }
        }

        private List<KfiTypeOption> _kfiTypes = new List<KfiTypeOption>();
        private bool _kfiTypesEnabled;
        private KfiTypeOption _selectedKfiType;

        /// <summary>
        /// KfiTypes, KfiTypesEnabled and SelectedKfiType form one group that follows the same
        /// pattern as the output targets, with a separate enabled flag.
        /// </summary>
        public List<KfiTypeOption> KfiTypes
        {
            get
            {
                return _kfiTypes;
            }
            set
            {
                base.SetProperty(ref _kfiTypes, value);
            }
        }

        public bool KfiTypesEnabled
        {
            get
            {
                return _kfiTypesEnabled;
            }
            set
            {
                base.SetValueProperty(ref _kfiTypesEnabled, value);
            }
        }

        /// <summary>
        /// Starts null, and the setter does not check that the value is one of KfiTypes.
        /// </summary>
        public KfiTypeOption SelectedKfiType
        {
            get
            {
                return _selectedKfiType;
            }
            set
            {
                base.SetProperty(ref _selectedKfiType, value);
            }
        }

        private List<UploadTypeOption> _uploadTypes = new List<UploadTypeOption>();
        private bool _uploadTypesEnabled;
        private UploadTypeOption _selectedUploadType;

        /// <summary>
        /// Same list, flag and selection pattern as the KFI group; each list starts empty and each
        /// selection starts null.
        /// </summary>
        public List<UploadTypeOption> UploadTypes
        {
            get
            {
                return _uploadTypes;
            }
            set
            {
                base.SetProperty(ref _uploadTypes, value);
            }
        }

        public bool UploadTypesEnabled
        {
            get
            {
                return _uploadTypesEnabled;
            }
            set
            {
                base.SetValueProperty(ref _uploadTypesEnabled, value);
            }
        }

        public UploadTypeOption SelectedUploadType
        {
            get
            {
                return _selectedUploadType;
            }
            set
            {
                base.SetProperty(ref _selectedUploadType, value);
            }
        }

        /// <summary>
        /// Each naming flag has a matching ...Enabled flag, except _useSubdirectoryToo, which has
        /// none; every one of these starts false.
        /// </summary>
        private bool _useAutoNaming;
        private bool _useAutoNamingEnabled;
        private bool _retainImportFilename;
        private bool _retainImportFilenameEnabled;
        private bool _promptForSettings;
        private bool _promptForSettingsEnabled;
        private bool _useDateAsBaseFileName;
        private bool _useDateAsBaseFileNameEnabled;
        private bool _useMd5Hash;
        private bool _useMd5HashEnabled;
        private bool _useSubdirectoryToo;
        private bool _useTitleCase;
        private bool _useTitleCaseEnabled;

        public bool UseAutoNaming
        {
            get
            {
                return _useAutoNaming;
            }
            set
            {
                SetValueProperty(ref _useAutoNaming, value);
            }
        }

        public bool UseAutoNamingEnabled
        {
            get
            {
                return _useAutoNamingEnabled;
            }
            set
            {
                SetValueProperty(ref _useAutoNamingEnabled, value);
            }
        }

        public bool RetainImportFilename
        {
            get
            {
                return _retainImportFilename;
            }
            set
            {
                SetValueProperty(ref _retainImportFilename, value);
            }
        }

        public bool RetainImportFilenameEnabled
        {
            get
            {
                return _retainImportFilenameEnabled;
            }
            set
            {
                SetValueProperty(ref _retainImportFilenameEnabled, value);
            }
        }

        public bool PromptForSettings
        {
            get
            {
                return _promptForSettings;
            }
            set
            {
                SetValueProperty(ref _promptForSettings, value);
            }
        }

        public bool PromptForSettingsEnabled
        {
            get
            {
                return _promptForSettingsEnabled;
            }
            set
            {
                SetValueProperty(ref _promptForSettingsEnabled, value);
            }
        }

        public bool UseDateAsBaseFileName
        {
            get
            {
                return _useDateAsBaseFileName;
            }
            set
            {
                SetValueProperty(ref _useDateAsBaseFileName, value);
            }
        }

        public bool UseDateAsBaseFileNameEnabled
        {
            get
            {
                return _useDateAsBaseFileNameEnabled;
            }
            set
            {
                SetValueProperty(ref _useDateAsBaseFileNameEnabled, value);
            }
        }

        public bool UseMd5Hash
        {
            get
            {
                return _useMd5Hash;
            }
            set
            {
                SetValueProperty(ref _useMd5Hash, value);
            }
        }

        public bool UseMd5HashEnabled
        {
            get
            {
                return _useMd5HashEnabled;
            }
            set
            {
                SetValueProperty(ref _useMd5HashEnabled, value);
            }
        }

        public bool UseSubdirectoryToo
        {
            get
            {
                return _useSubdirectoryToo;
            }
            set
            {
                SetValueProperty(ref _useSubdirectoryToo, value);
            }
        }

        public bool UseTitleCase
        {
            get
            {
                return _useTitleCase;
            }
            set
            {
                SetValueProperty(ref _useTitleCase, value);
            }
        }

        public bool UseTitleCaseEnabled
        {
            get
            {
                return _useTitleCaseEnabled;
            }
            set
            {
                SetValueProperty(ref _useTitleCaseEnabled, value);
            }
        }

        /// <summary>
        /// Static and shared by every instance of this view model: five entries, each pairing a
        /// display label with a NamingConflictActions value. A change to an entry would show in
        /// every editor.
        /// </summary>
        public static readonly FileNamingValue[] ALL_FILENAMING_OPTIONS = new FileNamingValue[]
        {
            new FileNamingValue { Name = "Overwrite", Value = NamingConflictActions.Overwrite, },
            new FileNamingValue { Name = "Sub-Version", Value = NamingConflictActions.SubVersion, },
            new FileNamingValue { Name = "Prompt", Value = NamingConflictActions.Prompt, },
            new FileNamingValue { Name = "Append", Value = NamingConflictActions.Append, },
            new FileNamingValue { Name =  "Prepend", Value = NamingConflictActions.Prepend },
        };

        /// <summary>
        /// Returns the same static array, typed as read-only, so a bound list sees the five entries
        /// in the order they are declared above.
        /// </summary>
        public IReadOnlyList<FileNamingValue> FilenamingOptions
        {
            get
            {
                return ALL_FILENAMING_OPTIONS;
            }
        }

        private NamingConflictActions _selectedFilenamingOption;
        private bool _filenamingOptionsEnabled;
        private string _baseFilename = string.Empty;
        private bool _baseFilenameEnabled;
        private bool _nextNumberEnabled;
        private int _nextNumber;
        private int _fillZeros;
        private List<string> _filetypes = new List<string>();
        private string _selectedFiletype = string.Empty;
        private string _filetypeSettingsSummary = string.Empty;
        private bool _discardBatchHeaderPage;
        private DiscardPagesTypeViewModel _selectedDiscardPagesType;
        private int _numberOfPagesToDiscard;

        /// <summary>
        /// Holds the enum value itself, not a FileNamingValue entry, so a list bound to
        /// FilenamingOptions has to match on Value. It starts at the enum's default, zero.
        /// </summary>
        public NamingConflictActions SelectedFilenamingOption
        {
            get
            {
                return _selectedFilenamingOption;
            }
            set
            {
                SetValueProperty(ref _selectedFilenamingOption, value);
            }
        }

        public bool FilenamingOptionsEnabled
        {
            get
            {
                return _filenamingOptionsEnabled;
            }
            set
            {
                SetValueProperty(ref _filenamingOptionsEnabled, value);
            }
        }

        /// <summary>
        /// Starts as an empty string; no file-name rules are applied here.
        /// </summary>
        public string BaseFilename
        {
            get
            {
                return _baseFilename;
            }
            set
            {
                base.SetProperty(ref _baseFilename, value);
            }
        }

        public bool BaseFilenameEnabled
        {
            get
            {
                return _baseFilenameEnabled;
            }
            set
            {
                SetValueProperty(ref _baseFilenameEnabled, value);
            }
        }

        public bool NextNumberEnabled
        {
            get
            {
                return _nextNumberEnabled;
            }
            set
            {
                SetValueProperty(ref _nextNumberEnabled, value);
            }
        }

        /// <summary>
        /// Accepts any int, negatives included, and starts at zero; nothing here links it to
        /// FillZeros or BaseFilename.
        /// </summary>
        public int NextNumber
        {
            get
            {
                return _nextNumber;
            }
            set
            {
                SetValueProperty(ref _nextNumber, value);
            }
        }

        public int FillZeros
        {
            get
            {
                return _fillZeros;
            }
            set
            {
                SetValueProperty(ref _fillZeros, value);
            }
        }

        /// <summary>
        /// SelectedFiletype starts as an empty string and is not checked against the Filetypes
        /// list.
        /// </summary>
        public List<string> Filetypes
        {
            get
            {
                return _filetypes;
            }
            set
            {
                base.SetProperty(ref _filetypes, value);
            }
        }

        public string SelectedFiletype
        {
            get
            {
                return _selectedFiletype;
            }
            set
            {
                base.SetProperty(ref _selectedFiletype, value);
            }
        }

        public IDelegateCommand FiletypeOptionsCommand { get; set; }

        /// <summary>
        /// A plain string set by the owner; it is not rebuilt here when SelectedFiletype changes.
        /// </summary>
        public string FiletypeSettingsSummary
        {
            get
            {
                return _filetypeSettingsSummary;
            }
            set
            {
                base.SetProperty(ref _filetypeSettingsSummary, value);
            }
        }

        public bool DiscardBatchHeaderPage
        {
            get
            {
                return _discardBatchHeaderPage;
            }
            set
            {
                SetValueProperty(ref _discardBatchHeaderPage, value);
            }
        }

        /// <summary>
        /// Unlike the static naming options, each instance builds its own array: five choices, with
        /// the DiscardPagesType.None entry labelled "(none)" first.
        /// </summary>
        public DiscardPagesTypeViewModel[] AvailableDiscardPagesTypes { get; } = new DiscardPagesTypeViewModel[]
        {
            new DiscardPagesTypeViewModel(DiscardPagesType.None, "(none)"),
            new DiscardPagesTypeViewModel(DiscardPagesType.StartOfDocument, "Start of Document"),
            new DiscardPagesTypeViewModel(DiscardPagesType.EndOfDocument, "End of Document"),
            new DiscardPagesTypeViewModel(DiscardPagesType.StartOfFirstOnly, "Start of the First Document Only"),
            new DiscardPagesTypeViewModel(DiscardPagesType.EndOfFirstOnly, "End of the First Document Only")
        };

        /// <summary>
        /// The field starts null, not as the "(none)" entry, so no choice is selected until the
        /// owner assigns one of AvailableDiscardPagesTypes.
        /// </summary>
        public DiscardPagesTypeViewModel SelectedDiscardPagesType
        {
            get
            {
                return _selectedDiscardPagesType;
            }
            set
            {
                base.SetProperty(ref _selectedDiscardPagesType, value);
            }
        }

        /// <summary>
        /// Kept apart from SelectedDiscardPagesType; it starts at zero and any int is accepted.
        /// </summary>
        public int NumberOfPagesToDiscard
        {
            get
            {
                return _numberOfPagesToDiscard;
            }
            set
            {
                SetValueProperty(ref _numberOfPagesToDiscard, value);
            }
        }

        private bool _deleteLocalCopyAfterSaving;
        private bool _deleteLocalCopyAfterSavingEnabled;

        /// <summary>
        /// Starts false, as does its enabled flag, so the option is off and disabled until a caller
        /// changes them.
        /// </summary>
        public bool DeleteLocalCopyAfterSaving
        {
            get
            {
                return _deleteLocalCopyAfterSaving;
            }
            set
            {
                SetValueProperty(ref _deleteLocalCopyAfterSaving, value);
            }
        }

        public bool DeleteLocalCopyAfterSavingEnabled
        {
            get
            {
                return _deleteLocalCopyAfterSavingEnabled;
            }
            set
            {
                SetValueProperty(ref _deleteLocalCopyAfterSavingEnabled, value);
            }
        }

        private int _horizontalResolution;
        private int _verticalResolution;

        /// <summary>
        /// Both resolutions start at zero and accept any int; no unit or range is enforced here.
        /// </summary>
        public int HorizontalResolution
        {
            get
            {
                return _horizontalResolution;
            }
            set
            {
                SetValueProperty(ref _horizontalResolution, value);
            }
        }

        public int VerticalResolution
        {
            get
            {
                return _verticalResolution;
            }
            set
            {
                SetValueProperty(ref _verticalResolution, value);
            }
        }

        private bool _isEvaluation;

        /// <summary>
        /// Plain flags set by the owner; nothing in this class derives them or reacts when they
        /// change.
        /// </summary>
        public bool IsEvaluation
        {
            get
            {
                return _isEvaluation;
            }
            set
            {
                SetValueProperty(ref _isEvaluation, value);
            }
        }

        private bool _isNotLiteLicense;

        public bool IsNotLiteLicense
        {
            get
            {
                return _isNotLiteLicense;
            }
            set
            {
                SetValueProperty(ref _isNotLiteLicense, value);
            }
        }
    }
}
