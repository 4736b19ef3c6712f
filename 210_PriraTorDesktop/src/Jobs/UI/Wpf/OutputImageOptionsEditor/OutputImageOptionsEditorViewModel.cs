/*
 * Declares an observable view model for the output image options dialog. Each property keeps a
 * private backing field and is set through the ObservableObject helpers: SetProperty for reference
 * types, SetValueProperty for value types, and SetNullableProperty for the nullable tab selection.
 * Most setters store the value as given. The two JPEG factors clamp to 0–255, and MarkupOption
 * also notifies the computed FontsEnabled. Choice lists such as PdfFormats, PageSizeOptions,
 * MarkupColours and PaperSizeOptions are fixed and read-only. Commands hold null until assigned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.Core.Common;
using PriraTor.Desktop.Pdf;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.Jobs.UI.Wpf.OutputImageOptionsEditor
{
    /// <summary>
    /// Bound by the options dialog. The presenter fills it from a job, reacts to its property
    /// changes, and reads it back on save.
    /// </summary>
    internal class OutputImageOptionsEditorViewModel : ObservableObject
    {
        /// <summary>
        /// String backing fields start as empty strings, so a binding reads an empty value, not
        /// null, until something is assigned.
        /// </summary>
        private string _title = string.Empty;
        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        /// <summary>
        /// The full list of PDF format names offered for PdfFormat, which holds one of these names.
        /// </summary>
        public IReadOnlyList<string> PdfFormats { get; } = PdfFormatNames.All;

        private OutputFileTypes _fileType;
        public OutputFileTypes FileType
        {
            get => _fileType;
            set => SetValueProperty(ref _fileType, value);
        }

        private OutputImageOptionsTabs? _selectedTab;
        /// <summary>
        /// Null until a tab is chosen, which is why this property uses the nullable setter helper.
        /// </summary>
        public OutputImageOptionsTabs? SelectedTab { get => _selectedTab; set => SetNullableProperty(ref _selectedTab, value); }

        /// <summary>
        /// PDF
        /// </summary>
        private bool _pdfTabVisible;
        public bool PdfTabVisible
        {
            get => _pdfTabVisible;
            set => SetValueProperty(ref _pdfTabVisible, value);
        }

        private bool _textSearchable;
        public bool TextSearchable
        {
            get => _textSearchable;
            set => SetValueProperty(ref _textSearchable, value);
        }

        private bool _passThroughOriginalPdfPages;
        public bool PassThroughOriginalPdfPages
        {
            get => _passThroughOriginalPdfPages;
            set => SetValueProperty(ref _passThroughOriginalPdfPages, value);
        }

        private bool _includeOriginalPdfDocumentMetadata;
        /// <summary>
        /// Meaningful only while PassThroughOriginalPdfPages is on. The presenter loads and saves
        /// it as on only together with that option.
        /// </summary>
        public bool IncludeOriginalPdfDocumentMetadata
        {
            get => _includeOriginalPdfDocumentMetadata;
            set => SetValueProperty(ref _includeOriginalPdfDocumentMetadata, value);
        }

        private int _jpegQuality;
        public int JpegQuality
        {
            get => _jpegQuality;
            set => SetValueProperty(ref _jpegQuality, value);
        }

        private string _pdfFormat = string.Empty;
        public string PdfFormat
        {
            get => _pdfFormat;
            set => SetProperty(ref _pdfFormat, value);
        }

        private bool _fastOpen;
        public bool FastOpen
        { 
            get => _fastOpen;
            set => SetValueProperty(ref _fastOpen, value);
        }

        private bool _insertSettingsInPdfKeywords;
        public bool InsertSettingsInPdfKeywords
        {
            get => _insertSettingsInPdfKeywords;
            set => SetValueProperty(ref _insertSettingsInPdfKeywords, value);
        }

        private bool _protected;
        public bool Protected
        {
            get => _protected;
            set => SetValueProperty(ref _protected, value);
        }

        private string _ownerPassword = string.Empty;
        public string OwnerPassword
        {
            // Plain text while editing. The presenter turns both passwords into SecretSetting
            // values on save.
            get => _ownerPassword;
            set => SetProperty(ref _ownerPassword, value);
        }

        private string _userPassword = string.Empty;
        public string UserPassword
        {
            get => _userPassword;
            set => SetProperty(ref _userPassword, value);
        }

        /// <summary>
        /// TIFF
        /// </summary>
        private bool _tiffTabVisible;
        public bool TiffTabVisible
        {
            get => _tiffTabVisible;
            set => SetValueProperty(ref _tiffTabVisible, value);
        }

        private bool _useUncompressedColourPages;
        public bool UseUncompressedColourPages
        {
            get => _useUncompressedColourPages;
            set => SetValueProperty(ref _useUncompressedColourPages, value);
        }

        private bool _maintainCreatedDateOfImportedFile;
        public bool MaintainCreatedDateOfImportedFile
        {
            get => _maintainCreatedDateOfImportedFile;
            set => SetValueProperty(ref _maintainCreatedDateOfImportedFile, value);
        }

        /// <summary>
        /// Using types
        /// </summary>
        private bool _createSeparateOutputTextfilebyOCR;
        public bool CreateSeparateOutputTextfilebyOCR
        {
            get => _createSeparateOutputTextfilebyOCR;
            set => SetValueProperty(ref _createSeparateOutputTextfilebyOCR, value);
        }

        /// <summary>
        /// OCR
        /// </summary>
        private bool _ocrTabVisible;
        public bool OcrTabVisible
        {
            get => _ocrTabVisible;
            set => SetValueProperty(ref _ocrTabVisible, value);
        }

        private bool _correctOcrText;
        public bool CorrectOcrText
        {
            get => _correctOcrText;
            set => SetValueProperty(ref _correctOcrText, value);
        }

        private bool _automaticallySelectOCRZone;
        public bool AutomaticallySelectOCRZone
        {
            get => _automaticallySelectOCRZone;
            set => SetValueProperty(ref _automaticallySelectOCRZone, value);
        }

        private int _firstPageToOcr;
        public int FirstPageToOcr
        {
            get => _firstPageToOcr;
            set => SetValueProperty(ref _firstPageToOcr, value);
        }

        private int _lastPageToOcr;
        public int LastPageToOcr
        {
            get => _lastPageToOcr;
            set => SetValueProperty(ref _lastPageToOcr, value);
        }

        private string _maximumOcrPageSize = string.Empty;
        public string MaximumOcrPageSize
        {
            get => _maximumOcrPageSize;
            set => SetProperty(ref _maximumOcrPageSize, value);
        }
        /// <summary>
        /// Shared OCR page-size choices from ApplicationConstants. MaximumOcrPageSize falls back to
        /// the first of them when the stored size is not listed.
        /// </summary>
        public IReadOnlyList<string> PageSizeOptions { get; } = ApplicationConstants.OCR_PAGE_SIZE_OPTIONS;

        /// <summary>
        /// Barcode
        /// </summary>
        private PageOptions _pageOption;
        public PageOptions PageOption
        {
            get => _pageOption;
            set => SetValueProperty(ref _pageOption, value);
        }

        private bool _multiOptionEnabled;
        public bool MultiOptionEnabled
        {
            get => _multiOptionEnabled;
            set => SetValueProperty(ref _multiOptionEnabled, value);
        }
        
        /// <summary>
        /// Bounds derived from the 16-bit short range, -32768 to 32767, exposed as decimals.
        /// </summary>
        public static readonly decimal MinimumOcrPageNumber = Convert.ToDecimal(short.MinValue);
        public static readonly decimal MaximumOcrPageNumber = Convert.ToDecimal(short.MaxValue);

        private string _pageNumberFormat = string.Empty;
        public string PageNumberFormat
        {
            get => _pageNumberFormat;
            set => SetProperty(ref _pageNumberFormat, value);
        }

        /// <summary>
        /// Image
        /// </summary>
        private bool _autoSendWithDefaults;
        public bool AutoSendWithDefaults
        {
            get => _autoSendWithDefaults;
            set => SetValueProperty(ref _autoSendWithDefaults, value);
        }

        private bool _saveImageTwice;
        public bool SaveImageTwice
        {
            get => _saveImageTwice;
            set => SetValueProperty(ref _saveImageTwice, value);
        }

        private bool _useLosslessCompressionOnImages;
        public bool UseLosslessCompressionOnImages
        {
            get => _useLosslessCompressionOnImages;
            set => SetValueProperty(ref _useLosslessCompressionOnImages, value);
        }

        private int _jPEGLuminanceFactor;
        public int JPEGLuminanceFactor
        {
            get => _jPEGLuminanceFactor;
            // Out-of-range input is clamped before it is stored. For example, 300 becomes 255 and
            // -5 becomes 0, while 120 is stored unchanged.
            set => SetValueProperty(ref _jPEGLuminanceFactor, Math.Max(0, Math.Min(255, value)));
        }

        private int _jPEGChrominanceFactor;
        public int JPEGChrominanceFactor
        {
            get => _jPEGChrominanceFactor;
            // Clamped to 0–255 in the same way as the luminance factor.
            set => SetValueProperty(ref _jPEGChrominanceFactor, Math.Max(0, Math.Min(255, value)));
        }

        private bool _displayOutputDocumentCountAtJobCompletion;
        public bool DisplayOutputDocumentCountAtJobCompletion
        {
            get => _displayOutputDocumentCountAtJobCompletion;
            set => SetValueProperty(ref _displayOutputDocumentCountAtJobCompletion, value);
        }

        /// <summary>
        /// False under a Lite licence. The message value is then also kept off.
        /// </summary>
        private bool _displayEDRMSRecordNumberMessageEnabled;
        public bool DisplayEDRMSRecordNumberMessageEnabled
        {
            get => _displayEDRMSRecordNumberMessageEnabled;
            set => SetValueProperty(ref _displayEDRMSRecordNumberMessageEnabled, value);
        }

        private bool _displayEDRMSRecordNumberMessage;
        public bool DisplayEDRMSRecordNumberMessage
        {
            get => _displayEDRMSRecordNumberMessage;
            set => SetValueProperty(ref _displayEDRMSRecordNumberMessage, value);
        }

        private string _optionalPrefix = string.Empty;
        public string OptionalPrefix
        {
            get => _optionalPrefix;
            set => SetProperty(ref _optionalPrefix, value);
        }

        private bool _printEDRMSRecordNumbersAsBarcodes;
        public bool PrintEDRMSRecordNumbersAsBarcodes
        {
            get => _printEDRMSRecordNumbersAsBarcodes;
            set => SetValueProperty(ref _printEDRMSRecordNumbersAsBarcodes, value);
        }

        private bool _printEDRMSRecordNumbersAsBarcodesEnabled;
        /// <summary>
        /// Seeded on load from the message option and the licence, then mirrored from
        /// PrintEDRMSRecordNumbersAsBarcodes by the presenter.
        /// </summary>
        public bool PrintEDRMSRecordNumbersAsBarcodesEnabled
        {
            get => _printEDRMSRecordNumbersAsBarcodesEnabled;
            set => SetValueProperty(ref _printEDRMSRecordNumbersAsBarcodesEnabled, value);
        }

        private List<string> _barcodes = new List<string>();
        /// <summary>
        /// Assigning a new list goes through SetProperty. Changing the existing list in place does
        /// not go through the setter.
        /// </summary>
        public List<string> Barcodes
        {
            get => _barcodes;
            set => SetProperty(ref _barcodes, value);
        }

        private string _selectedMessageBarcode = string.Empty;
        public string SelectedMessageBarcode
        {
            get => _selectedMessageBarcode;
            set => SetProperty(ref _selectedMessageBarcode, value);
        }

        private string _header = string.Empty;
        public string Header
        {
            get => _header;
            set => SetProperty(ref _header, value);
        }

        /// <summary>
        /// Save
        /// </summary>
        private bool _append;
        public bool Append
        {
            get => _append;
            set => SetValueProperty(ref _append, value);
        }

        private bool _displayTheFilePropertiesDialogAfterSavingADocument;
        public bool DisplayTheFilePropertiesDialogAfterSavingADocument
        {
            get => _displayTheFilePropertiesDialogAfterSavingADocument;
            set => SetValueProperty(ref _displayTheFilePropertiesDialogAfterSavingADocument, value);
        }

        private bool _promptToSaveFurtherCopies;
        public bool PromptToSaveFurtherCopies
        {
            get => _promptToSaveFurtherCopies;
            set => SetValueProperty(ref _promptToSaveFurtherCopies, value);
        }

        private bool _outputACopyOfTheOriginalImportedDocument;
        public bool OutputACopyOfTheOriginalImportedDocument
        {
            get => _outputACopyOfTheOriginalImportedDocument;
            set => SetValueProperty(ref _outputACopyOfTheOriginalImportedDocument, value);
        }

        private bool _outputTheOriginalImportedDocumentOnly;
        public bool OutputTheOriginalImportedDocumentOnly
        {
            get => _outputTheOriginalImportedDocumentOnly;
            set => SetValueProperty(ref _outputTheOriginalImportedDocumentOnly, value);
        }

        /// <summary>
        /// Enabled only for the two original-document output types. For any other type the value is
        /// also cleared.
        /// </summary>
        private bool _retainTheOriginalDocumentsFilenameEnabled;
        public bool RetainTheOriginalDocumentsFilenameEnabled
        {
            get => _retainTheOriginalDocumentsFilenameEnabled;
            set => SetValueProperty(ref _retainTheOriginalDocumentsFilenameEnabled, value);
        }

        private bool _retainTheOriginalDocumentsFilename;
        public bool RetainTheOriginalDocumentsFilename
        {
            get => _retainTheOriginalDocumentsFilename;
            set => SetValueProperty(ref _retainTheOriginalDocumentsFilename, value);
        }

        private bool _outputACopyOfTheImportedIndexFile;
        public bool OutputACopyOfTheImportedIndexFile
        {
            get => _outputACopyOfTheImportedIndexFile;
            set => SetValueProperty(ref _outputACopyOfTheImportedIndexFile, value);
        }

        private bool _outputACopyOfTheDocumentTo;
        public bool OutputACopyOfTheDocumentTo
        {
            get => _outputACopyOfTheDocumentTo;
            set => SetValueProperty(ref _outputACopyOfTheDocumentTo, value);
        }

        private OutputTypeOptions _outputType;
        /// <summary>
        /// The single output type behind the three output booleans. The presenter keeps the
        /// booleans mutually exclusive and in step with this value.
        /// </summary>
        public OutputTypeOptions OutputType
        {
            get => _outputType;
            set => SetValueProperty(ref _outputType, value);
        }

        private bool _outputCopyPathEnabled;
        /// <summary>
        /// True only for the copy-of-document and copy-of-original output types.
        /// </summary>
        public bool OutputCopyPathEnabled
        {
            get => _outputCopyPathEnabled;
            set => SetValueProperty(ref _outputCopyPathEnabled, value);
        }

        private string _outputCopyPath = string.Empty;
        public string OutputCopyPath
        {
            get => _outputCopyPath;
            set => SetProperty(ref _outputCopyPath, value);
        }

        /// <summary>
        /// Browse commands start as null! and stay null until the presenter assigns them when
        /// building the view model.
        /// </summary>
        public IDelegateCommand OutputCopyPathBrowseCommand { get; set; } = null!;

        private bool _includeOutputSubfolders;
        public bool IncludeOutputSubfolders
        {
            get => _includeOutputSubfolders;
            set => SetValueProperty(ref _includeOutputSubfolders, value);
        }
        
        private bool _enableCommitDocumentProcessingTo;
        public bool EnableCommitDocumentProcessingTo
        {
            get => _enableCommitDocumentProcessingTo;
            set => SetValueProperty(ref _enableCommitDocumentProcessingTo, value);
        }

        private string _commitDocumentPath = string.Empty;
        public string CommitDocumentPath
        {
            get => _commitDocumentPath;
            set => SetProperty(ref _commitDocumentPath, value);
        }

        public IDelegateCommand CommitDocumentPathBrowseCommand { get; set; } = null!;
        
        private bool _useVersionNumbersWithDuplicateIndexFiles;
        public bool UseVersionNumbersWithDuplicateIndexFiles
        {
            get => _useVersionNumbersWithDuplicateIndexFiles;
            set => SetValueProperty(ref _useVersionNumbersWithDuplicateIndexFiles, value);
        }

        private string _commandLineArguments = string.Empty;
        public string CommandLineArguments
        {
            get => _commandLineArguments;
            set => SetProperty(ref _commandLineArguments, value);
        }

        /// <summary>
        /// General
        /// </summary>
        private bool _dontCreateImages;
        public bool DontCreateImages
        {
            get => _dontCreateImages;
            set => SetValueProperty(ref _dontCreateImages, value);
        }

        private bool _promptForFilename;
        public bool PromptForFilename
        {
            get => _promptForFilename;
            set => SetValueProperty(ref _promptForFilename, value);
        }

        private List<string> _cascadingJobs = new List<string>();
        /// <summary>
        /// The presenter clears and refills this list in place, so it keeps the same list instance.
        /// Only assigning a new list passes through the setter.
        /// </summary>
        public List<string> CascadingJobs
        {
            get => _cascadingJobs;
            set => SetProperty(ref _cascadingJobs, value);
        }

        private string _selectedCascadingJob = string.Empty;
        /// <summary>
        /// Either a job name or the (None) sentinel. The presenter's change handler enables
        /// DocumentLimit only for a real job.
        /// </summary>
        public string SelectedCascadingJob
        {
            get => _selectedCascadingJob;
            set => SetProperty(ref _selectedCascadingJob, value);
        }

        private bool _documentLimitEnabled;
        public bool DocumentLimitEnabled
        {
            get => _documentLimitEnabled;
            set => SetValueProperty(ref _documentLimitEnabled, value);
        }

        private int _documentLimit;
        public int DocumentLimit
        {
            get => _documentLimit;
            set => SetValueProperty(ref _documentLimit, value);
        }

        private bool _disableBrandingAnnotations;
        public bool DisableBrandingAnnotations
        {
            get => _disableBrandingAnnotations;
            set => SetValueProperty(ref _disableBrandingAnnotations, value);
        }

        private bool _brandAnnotationsIntoImages;
        public bool BrandAnnotationsIntoImages
        {
            get => _brandAnnotationsIntoImages;
            set => SetValueProperty(ref _brandAnnotationsIntoImages, value);
        }

        private bool _allowBrandingInColour;
        public bool AllowBrandingInColour
        {
            get => _allowBrandingInColour;
            set => SetValueProperty(ref _allowBrandingInColour, value);
        }

        private bool _brandAnnotationsAsOpaque;
        public bool BrandAnnotationsAsOpaque
        {
            get => _brandAnnotationsAsOpaque;
            set => SetValueProperty(ref _brandAnnotationsAsOpaque, value);
        }

        private bool _generateRedactionLogfilesEnabled;
        /// <summary>
        /// True only with a Pro licence. Without it, GenerateRedactionLogfiles is forced to false
        /// on load.
        /// </summary>
        public bool GenerateRedactionLogfilesEnabled
        {
            get => _generateRedactionLogfilesEnabled;
            set => SetValueProperty(ref _generateRedactionLogfilesEnabled, value);
        }

        private bool _generateRedactionLogfiles;
        public bool GenerateRedactionLogfiles
        {
            get => _generateRedactionLogfiles;
            set => SetValueProperty(ref _generateRedactionLogfiles, value);
        }

        private bool _redactionsCommandEnabled;
        /// <summary>
        /// Follows the compliance-search licence and governs whether the redactions command is
        /// offered.
        /// </summary>
        public bool RedactionsCommandEnabled
        {
            get => _redactionsCommandEnabled;
            set => SetValueProperty(ref _redactionsCommandEnabled, value);
        }

        public IDelegateCommand RedactionsCommand { get; set; } = null!;

        /// <summary>
        /// Markup
        /// </summary>

        private MarkupOptions _markupOption;
        public MarkupOptions MarkupOption
        {
            get => _markupOption;
            set
            {
                // FontsEnabled has no backing field and is computed from MarkupOption, so its
                // change is announced explicitly after every assignment to MarkupOption.
                SetValueProperty(ref _markupOption, value);
                NotifyPropertyChanged(nameof(FontsEnabled));
            }
        }

        private string _font = string.Empty;
        public string Font
        {
            get => _font;
            set => SetProperty(ref _font, value);
        }

        public IDelegateCommand FontSelectionCommand { get; set; } = null!;

        /// <summary>
        /// False only while the markup option is None. Basic and Advanced both enable the font
        /// controls.
        /// </summary>
        public bool FontsEnabled
        {
            get => MarkupOption != MarkupOptions.None;
        }

        /// <summary>
        /// A stored job colour outside these nine names is not selected when settings load.
        /// </summary>
        public IReadOnlyList<string> MarkupColours { get; } = ["Default", "Cyan", "Black", "Blue", "Green", "Magenta", "Red", "White", "Yellow"];

        private string _fontSize = string.Empty;
        /// <summary>
        /// Kept as text because it is one field of the semicolon-separated font settings string,
        /// and the font dialog parses it as a float.
        /// </summary>
        public string FontSize
        {
            get => _fontSize;
            set => SetProperty(ref _fontSize, value);
        }

        private string _fontFace = string.Empty;
        /// <summary>
        /// Holds one of Regular, Bold, Italic or Bold Italic, which the font selection maps to and
        /// from FontStyle flags.
        /// </summary>
        public string FontFace
        {
            get => _fontFace;
            set => SetProperty(ref _fontFace, value);
        }

        private string _selectedMarkupColour = string.Empty;
        public string SelectedMarkupColour
        {
            get => _selectedMarkupColour;
            set => SetProperty(ref _selectedMarkupColour, value);
        }

        private bool _addSystemGeneratedAuditStamp;
        public bool AddSystemGeneratedAuditStamp
        {
            get => _addSystemGeneratedAuditStamp;
            set => SetValueProperty(ref _addSystemGeneratedAuditStamp, value);
        }

        private bool _useOpaqueStamp;
        public bool UseOpaqueStamp
        {
            get => _useOpaqueStamp;
            set => SetValueProperty(ref _useOpaqueStamp, value);
        }

        private string _basicComment = string.Empty;
        public string BasicComment
        {
            get => _basicComment;
            set => SetProperty(ref _basicComment, value);
        }

        private int _reductionPercentage;
        public int ReductionPercentage
        {
            get => _reductionPercentage;
            set => SetValueProperty(ref _reductionPercentage, value);
        }

        private int _onPages;
        public int OnPages
        {
            get => _onPages;
            set => SetValueProperty(ref _onPages, value);
        }

        private int _verticalPageOffset;
        public int VerticalPageOffset
        {
            get => _verticalPageOffset;
            set => SetValueProperty(ref _verticalPageOffset, value);
        }

        private string _selectedPaperSizeOption = string.Empty;
        /// <summary>
        /// Copied to and from the job's forced audit paper size. Choices come from
        /// PaperSizeOptions.
        /// </summary>
        public string SelectedPaperSizeOption
        {
            get => _selectedPaperSizeOption;
            set => SetProperty(ref _selectedPaperSizeOption, value);
        }

        /// <summary>
        /// Paper sizes offered for the advanced audit stamp, with None as the first entry.
        /// </summary>
        public IReadOnlyList<string> PaperSizeOptions { get; } = ["None", "Legal", "Letter", "A5", "A4", "A3", "A2", "A1", "A0"];

        private bool _addAZIndex;
        /// <summary>
        /// Together with AddAdvancedComment, this forms the job's AuditStampTextType bits: 1 for
        /// the AZ index and 2 for the comment.
        /// </summary>
        public bool AddAZIndex
        {
            get => _addAZIndex;
            set => SetValueProperty(ref _addAZIndex, value);
        }

        private AzIndexOptions _azIndexOption;
        public AzIndexOptions AzIndexOption
        {
            get => _azIndexOption;
            set => SetValueProperty(ref _azIndexOption, value);
        }

        private bool _addAdvancedComment;
        public bool AddAdvancedComment
        {
            get => _addAdvancedComment;
            set => SetValueProperty(ref _addAdvancedComment, value);
        }

        private CommentVerticalAlignmentOptions _commentVerticalAlignmentOption;
        public CommentVerticalAlignmentOptions CommentVerticalAlignmentOption
        {
            get => _commentVerticalAlignmentOption;
            set => SetValueProperty(ref _commentVerticalAlignmentOption, value);
        }

        private CommentJustifyAlignmentOptions _commentJustifyAlignmentOption;
        public CommentJustifyAlignmentOptions CommentJustifyAlignmentOption
        {
            get => _commentJustifyAlignmentOption;
            set => SetValueProperty(ref _commentJustifyAlignmentOption, value);
        }

        private string _advancedComment = string.Empty;
        public string AdvancedComment
        {
            get => _advancedComment;
            set => SetProperty(ref _advancedComment, value);
        }

        private bool _useAsBarcodeValue;
        public bool UseAsBarcodeValue
        {
            get => _useAsBarcodeValue;
            set => SetValueProperty(ref _useAsBarcodeValue, value);
        }

        private string _selectedMarkupBarcode = string.Empty;
        public string SelectedMarkupBarcode
        {
            get => _selectedMarkupBarcode;
            set => SetProperty(ref _selectedMarkupBarcode, value);
        }

        private bool _addWatermark;
        public bool AddWatermark
        {
            get => _addWatermark;
            set => SetValueProperty(ref _addWatermark, value);
        }

        private string _watermark = string.Empty;
        public string Watermark
        {
            get => _watermark;
            set => SetProperty(ref _watermark, value);
        }

        private bool _deleteBlankPages;
        public bool DeleteBlankPages
        {
            get => _deleteBlankPages;
            set => SetValueProperty(ref _deleteBlankPages, value);
        }

        private bool _alsoDeleteEmptyColourPages;
        public bool AlsoDeleteEmptyColourPages
        {
            get => _alsoDeleteEmptyColourPages;
            set => SetValueProperty(ref _alsoDeleteEmptyColourPages, value);
        }

        private decimal _blankPercentage;
        /// <summary>
        /// Blank-page thresholds, stored as decimals and copied to and from the job without any
        /// range check.
        /// </summary>
        public decimal BlankPercentage
        {
            get => _blankPercentage;
            set => SetValueProperty(ref _blankPercentage, value);
        }

        private decimal _verticalAreaPercentage;
        public decimal VerticalAreaPercentage
        {
            get => _verticalAreaPercentage;
            set => SetValueProperty(ref _verticalAreaPercentage, value);
        }

        private decimal _horizontalAreaPercentage;
        public decimal HorizontalAreaPercentage
        {
            get => _horizontalAreaPercentage;
            set => SetValueProperty(ref _horizontalAreaPercentage, value);
        }

        /// <summary>
        /// OK saves and closes only when validation passes. Cancel closes without saving. Both are
        /// assigned by the presenter.
        /// </summary>
        public IDelegateCommand OkCommand { get; set; } = null!;
        public IDelegateCommand CancelCommand { get; set; } = null!;
    }
}
