/*
 * Holds the output tab's settings for the WPF job editor: the output folder and target, type
 * selections, auto-naming and file-name options, output file type, page-discard rules, resolution
 * and license flags. Many value properties have a matching Enabled flag. Each pair is two
 * independent fields, so disabling a control never changes the value it holds, and the code
 * filling this view model sets both. Option lists are either fixed tables defined here (naming
 * conflict actions and discard-page types) or lists assigned from outside along with a selected
 * entry. Commands are settable properties that stay null until assigned.
 */
using System.Collections.Generic;
using PriraTor.Configuration.Models;
using PriraTor.Core.Recognition.Text;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor.ViewModels;

/// <summary>
/// One entry of OutputTargets. NotFound is stored as given; this class never sets it.
/// </summary>
internal class OutputTargetOption
{
    public string Name { get; set; }
    public string Id { get; set; }
    public bool NotFound { get; set; }
}

/// <summary>
/// Same shape as OutputTargetOption but keyed by Uid instead of Id.
/// </summary>
internal class KfiTypeOption
{
    public string Name { get; set; }
    public string Uid { get; set; }
    public bool NotFound { get; set; }
}

/// <summary>
/// Same shape as KfiTypeOption, used for UploadTypes.
/// </summary>
internal class UploadTypeOption
{
    public string Name { get; set; }
    public string Uid { get; set; }
    public bool NotFound { get; set; }
}

/// <summary>
/// Binds a NamingConflictActions value to a display name through JobEditorEnumWrapper.
/// </summary>
internal class FileNamingValue : JobEditorEnumWrapper<NamingConflictActions>;

internal class JobEditorOutputViewModel : JobEditorBaseViewModel
{
    /// <summary>
    /// The array is static, so every instance shares these five entries. FilenamingOptions returns
    /// this same array, so the entries appear in this order.
    /// </summary>
    public static readonly FileNamingValue[] ALL_FILENAMING_OPTIONS =
    [
        new() { Name = "Overwrite", Value = NamingConflictActions.Overwrite },
        new() { Name = "Sub-Version", Value = NamingConflictActions.SubVersion },
        new() { Name = "Prompt", Value = NamingConflictActions.Prompt },
        new() { Name = "Append", Value = NamingConflictActions.Append },
        new() { Name = "Prepend", Value = NamingConflictActions.Prepend }
    ];
    
    private bool _tabVisible;
    public bool TabVisible
    {
        get => _tabVisible;
        set => SetValueProperty(ref _tabVisible, value);
    }

    private string _outputFolder;
    public string OutputFolder
    {
        get => _outputFolder;
        set => SetProperty(ref _outputFolder, value);
    }

    public IDelegateCommand SelectOutputFolderCommand { get; set; }
    public IDelegateCommand ResetOutputFolderCommand { get; set; }

    private List<OutputTargetOption> _outputTargets;
    public List<OutputTargetOption> OutputTargets
    {
        get => _outputTargets;
        set => SetProperty(ref _outputTargets, value);
    }

    private OutputTargetOption _selectedOutputTarget;
    /// <summary>
    /// Holds an object reference. Nothing here checks that it is one of the entries in
    /// OutputTargets, and replacing OutputTargets leaves it unchanged.
    /// </summary>
    public OutputTargetOption SelectedOutputTarget
    {
        get => _selectedOutputTarget;
        set => SetProperty(ref _selectedOutputTarget, value);
    }
    
    public IDelegateCommand AdvancedCommand { get; set; }

    private bool _advancedCommandEnabled;
    public bool AdvancedCommandEnabled
    {
        get => _advancedCommandEnabled;
        set => SetValueProperty(ref _advancedCommandEnabled, value);
    }

    private List<KfiTypeOption> _kfiTypes;
    public List<KfiTypeOption> KfiTypes
    {
        get => _kfiTypes;
        set => SetProperty(ref _kfiTypes, value);
    }

    private bool _kfiTypesEnabled;
    public bool KfiTypesEnabled
    {
        get => _kfiTypesEnabled;
        set => SetValueProperty(ref _kfiTypesEnabled, value);
    }

    private KfiTypeOption _selectedKfiType;
    public KfiTypeOption SelectedKfiType
    {
        get => _selectedKfiType;
        // Like SelectedOutputTarget, this selection is not tied to KfiTypes; KfiTypesEnabled only
        // records whether the choice is editable.
        set => SetProperty(ref _selectedKfiType, value);
    }

    private List<UploadTypeOption> _uploadTypes;
    public List<UploadTypeOption> UploadTypes
    {
        get => _uploadTypes;
        set => SetProperty(ref _uploadTypes, value);
    }

    private bool _uploadTypesEnabled;
    public bool UploadTypesEnabled
    {
        get => _uploadTypesEnabled;
        set => SetValueProperty(ref _uploadTypesEnabled, value);
    }

    private UploadTypeOption _selectedUploadType;
    public UploadTypeOption SelectedUploadType
    {
        get => _selectedUploadType;
        set => SetProperty(ref _selectedUploadType, value);
    }

    private bool _useAutoNaming;
    public bool UseAutoNaming
    {
        get => _useAutoNaming;
        set => SetValueProperty(ref _useAutoNaming, value);
    }
    
    private bool _useAutoNamingEnabled;
    public bool UseAutoNamingEnabled
    {
        get => _useAutoNamingEnabled;
        set => SetValueProperty(ref _useAutoNamingEnabled, value);
    }

    private bool _retainImportFilename;
    public bool RetainImportFilename
    {
        get => _retainImportFilename;
        set => SetValueProperty(ref _retainImportFilename, value);
    }
    
    private bool _retainImportFilenameEnabled;
    public bool RetainImportFilenameEnabled
    {
        get => _retainImportFilenameEnabled;
        set => SetValueProperty(ref _retainImportFilenameEnabled, value);
    }

    private bool _promptForSettings;
    public bool PromptForSettings
    {
        get => _promptForSettings;
        set => SetValueProperty(ref _promptForSettings, value);
    }
    
    private bool _promptForSettingsEnabled;
    public bool PromptForSettingsEnabled
    {
        get => _promptForSettingsEnabled;
        set => SetValueProperty(ref _promptForSettingsEnabled, value);
    }

    private bool _useDateAsBaseFileName;
    public bool UseDateAsBaseFileName
    {
        get => _useDateAsBaseFileName;
        set => SetValueProperty(ref _useDateAsBaseFileName, value);
    }
    
    private bool _useDateAsBaseFileNameEnabled;
    public bool UseDateAsBaseFileNameEnabled
    {
        get => _useDateAsBaseFileNameEnabled;
        set => SetValueProperty(ref _useDateAsBaseFileNameEnabled, value);
    }
    
    private bool _useMd5Hash;
    public bool UseMd5Hash
    {
        get => _useMd5Hash;
        set => SetValueProperty(ref _useMd5Hash, value);
    }

    private bool _useMd5HashEnabled;
    public bool UseMd5HashEnabled
    {
        get => _useMd5HashEnabled;
        set => SetValueProperty(ref _useMd5HashEnabled, value);
    }

    private bool _useSubdirectoryToo;
    public bool UseSubdirectoryToo
    {
        get => _useSubdirectoryToo;
        set => SetValueProperty(ref _useSubdirectoryToo, value);
    }
    
    private bool _useTitleCase;
    public bool UseTitleCase
    {
        get => _useTitleCase;
        set => SetValueProperty(ref _useTitleCase, value);
    }

    private bool _useTitleCaseEnabled;
    public bool UseTitleCaseEnabled
    {
        get => _useTitleCaseEnabled;
        set => SetValueProperty(ref _useTitleCaseEnabled, value);
    }

    public IReadOnlyList<FileNamingValue> FilenamingOptions => ALL_FILENAMING_OPTIONS;

    private NamingConflictActions _selectedFilenamingOption;
    /// <summary>
    /// Stores the enum value rather than a FileNamingValue, so it corresponds to whichever
    /// FilenamingOptions entry has an equal Value. Until assigned, it holds the enum's zero value.
    /// </summary>
    public NamingConflictActions SelectedFilenamingOption
    {
        get => _selectedFilenamingOption;
        set => SetValueProperty(ref _selectedFilenamingOption, value);
    }

    private bool _filenamingOptionsEnabled;
    public bool FilenamingOptionsEnabled
    {
        get => _filenamingOptionsEnabled;
        set => SetValueProperty(ref _filenamingOptionsEnabled, value);
    }

    private string _baseFilename;
    public string BaseFilename
    {
        get => _baseFilename;
        set => SetProperty(ref _baseFilename, value);
    }
    
    private bool _baseFilenameEnabled;
    public bool BaseFilenameEnabled
    {
        get => _baseFilenameEnabled;
        set => SetValueProperty(ref _baseFilenameEnabled, value);
    }

    private bool _nextNumberEnabled;
    public bool NextNumberEnabled
    {
        get => _nextNumberEnabled;
        set => SetValueProperty(ref _nextNumberEnabled, value);
    }
    
    /// <summary>
    /// NextNumber and FillZeros are stored without range checks; any int, including zero or a
    /// negative number, is kept as given.
    /// </summary>
    private int _nextNumber;
    public int NextNumber
    {
        get => _nextNumber;
        set => SetValueProperty(ref _nextNumber, value);
    }
    
    private int _fillZeros;
    public int FillZeros
    {
        get => _fillZeros;
        set => SetValueProperty(ref _fillZeros, value);
    }

    private List<string> _filetypes;
    public List<string> Filetypes
    {
        get => _filetypes;
        set => SetProperty(ref _filetypes, value);
    }

    private string _selectedFiletype;
    /// <summary>
    /// Holds the file type as a plain string and is not checked against Filetypes.
    /// </summary>
    public string SelectedFiletype
    {
        get => _selectedFiletype;
        set => SetProperty(ref _selectedFiletype, value);
    }

    public IDelegateCommand FiletypeOptionsCommand { get; set; }

    private string _filetypeSettingsSummary;
    /// <summary>
    /// Plain text set from outside; changing SelectedFiletype does not regenerate it.
    /// </summary>
    public string FiletypeSettingsSummary
    {
        get => _filetypeSettingsSummary;
        set => SetProperty(ref _filetypeSettingsSummary, value);
    }
    
    private bool _discardBatchHeaderPage;
    public bool DiscardBatchHeaderPage
    {
        get => _discardBatchHeaderPage;
        set => SetValueProperty(ref _discardBatchHeaderPage, value);
    }

    /// <summary>
    /// Unlike ALL_FILENAMING_OPTIONS, this array is created per instance. It has no setter, so the
    /// five choices are fixed.
    /// </summary>
    public DiscardPagesTypeViewModel[] AvailableDiscardPagesTypes { get; } =
    [
        new(DiscardPagesType.None, "(none)"),
        new(DiscardPagesType.StartOfDocument, "Start of Document"),
        new(DiscardPagesType.EndOfDocument, "End of Document"),
        new(DiscardPagesType.StartOfFirstDocument, "Start of the First Document Only"),
        new(DiscardPagesType.EndOfFirstDocument, "End of the First Document Only")
    ];
    
    private DiscardPagesTypeViewModel _selectedDiscardPagesType;
    /// <summary>
    /// Holds one DiscardPagesTypeViewModel object, not the enum. It starts null even though a
    /// "(none)" entry exists, so code reading it must handle null until a selection is assigned.
    /// </summary>
    public DiscardPagesTypeViewModel SelectedDiscardPagesType
    {
        get => _selectedDiscardPagesType;
        set => SetProperty(ref _selectedDiscardPagesType, value);
    }

    private int _numberOfPagesToDiscard;
    /// <summary>
    /// The count is stored independently of SelectedDiscardPagesType; no check ties it to the
    /// chosen type or limits its range.
    /// </summary>
    public int NumberOfPagesToDiscard
    {
        get => _numberOfPagesToDiscard;
        set => SetValueProperty(ref _numberOfPagesToDiscard, value);
    }
    
    private bool _deleteLocalCopyAfterSaving;
    public bool DeleteLocalCopyAfterSaving
    {
        get => _deleteLocalCopyAfterSaving;
        set => SetValueProperty(ref _deleteLocalCopyAfterSaving, value);
    }

    private bool _deleteLocalCopyAfterSavingEnabled;
    public bool DeleteLocalCopyAfterSavingEnabled
    {
        get => _deleteLocalCopyAfterSavingEnabled;
        set => SetValueProperty(ref _deleteLocalCopyAfterSavingEnabled, value);
    }

    private int _horizontalResolution;
    /// <summary>
    /// Horizontal and vertical resolution are separate ints with no shared value and no validation,
    /// so they can differ.
    /// </summary>
    public int HorizontalResolution
    {
        get => _horizontalResolution;
        set => SetValueProperty(ref _horizontalResolution, value);
    }

    private int _verticalResolution;
    public int VerticalResolution
    {
        get => _verticalResolution;
        set => SetValueProperty(ref _verticalResolution, value);
    }
    
    private bool _isEvaluation;
    /// <summary>
    /// IsEvaluation and IsNotLiteLicense are plain flags set from outside; changing them does not
    /// alter any other property in this class.
    /// </summary>
    public bool IsEvaluation
    {
        get => _isEvaluation;
        set => SetValueProperty(ref _isEvaluation, value);
    }

    private bool _isNotLiteLicense;
    public bool IsNotLiteLicense
    {
        get => _isNotLiteLicense; 
        set => SetValueProperty(ref _isNotLiteLicense, value);
    }
}
