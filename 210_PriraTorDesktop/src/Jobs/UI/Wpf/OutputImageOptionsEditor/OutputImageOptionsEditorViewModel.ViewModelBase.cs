/*
 * Declares a view model for the output image options dialog. Its properties store their values
 * through the ViewModel base class's Get and Set helpers, so no property has a backing field of
 * its own. The options presenter assigns the commands when it builds the view model, fills the
 * other properties from a job, and reads them back on save. A few members are plain lists rather
 * than Get/Set properties: the fixed page-size and markup-colour choices, the barcode names and
 * the cascading-job names.
 */
using System.Collections.Generic;
using System.Drawing;
using PriraTor.Desktop.Pdf;
using PriraTor.UI.Wpf;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.Jobs.UI.Wpf.OutputImageOptionsEditor;

/// <summary>
/// Every property here is a plain pass-through to Get and Set, with no clamping or validation.
/// Range rules and dependencies between fields are applied by the presenter's property-change
/// handler.
/// </summary>
internal class OutputImageOptionsEditorViewModel : ViewModel
{
    public string Title
    {
        get => Get<string>();
        set => Set(value);
    }

    public IDelegateCommand OkCommand
    {
        get => Get<IDelegateCommand>();
        set => Set(value);
    }

    public IDelegateCommand CancelCommand
    {
        get => Get<IDelegateCommand>();
        set => Set(value);
    }

    public IDelegateCommand CommitDocumentPathBrowseCommand
    {
        get => Get<IDelegateCommand>();
        set => Set(value);
    }

    public IDelegateCommand FontSelectionCommand
    {
        get => Get<IDelegateCommand>();
        set => Set(value);
    }

    public IDelegateCommand OutputCopyPathBrowseCommand
    {
        get => Get<IDelegateCommand>();
        set => Set(value);
    }

    public IDelegateCommand RedactionsCommand
    {
        get => Get<IDelegateCommand>();
        set => Set(value);
    }

    /// <summary>
    /// Null until a tab is chosen. The presenter selects the first visible tab after loading
    /// settings.
    /// </summary>
    public OutputImageOptionsTabs? SelectedTab
    {
        get => Get<OutputImageOptionsTabs?>();
        set => Set(value);
    }

    /// <summary>
    /// Holds one of Regular, Bold, Italic or Bold Italic, as the presenter's font selection writes
    /// it. Other text is read back as Regular when the font dialog opens.
    /// </summary>
    public string FontFace
    {
        get => Get<string>();
        set => Set(value);
    }

    public string Font
    {
        get => Get<string>();
        set => Set(value);
    }

    /// <summary>
    /// Kept as text because it round-trips inside the semicolon-separated font settings string. The
    /// font dialog parses it with float.Parse, so it has to be numeric.
    /// </summary>
    public string FontSize
    {
        get => Get<string>();
        set => Set(value);
    }

    public AzIndexOptions AzIndexOption
    {
        get => Get<AzIndexOptions>();
        set => Set(value);
    }

    public CommentJustifyAlignmentOptions CommentJustifyAlignmentOption
    {
        get => Get<CommentJustifyAlignmentOptions>();
        set => Set(value);
    }

    public CommentVerticalAlignmentOptions CommentVerticalAlignmentOption
    {
        get => Get<CommentVerticalAlignmentOptions>();
        set => Set(value);
    }

    public MarkupOptions MarkupOption
    {
        get => Get<MarkupOptions>();
        set => Set(value);
    }

    public OutputFileTypes FileType
    {
        get => Get<OutputFileTypes>();
        set => Set(value);
    }

    /// <summary>
    /// Plain text while editing. On save the presenter wraps each password in a SecretSetting.
    /// </summary>
    public string OwnerPassword
    {
        get => Get<string>();
        set => Set(value);
    }

    public string UserPassword
    {
        get => Get<string>();
        set => Set(value);
    }

    public PageOptions PageOption
    {
        get => Get<PageOptions>();
        set => Set(value);
    }

    /// <summary>
    /// Whether the Multi page option can be chosen. It is set from the output file type when
    /// settings load.
    /// </summary>
    public bool MultiOptionEnabled
    {
        get => Get<bool>();
        set => Set(value);
    }

    public string PageNumberFormat
    {
        get => Get<string>();
        set => Set(value);
    }

    public bool SaveImageTwice
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool UseLosslessCompressionOnImages
    {
        get => Get<bool>();
        set => Set(value);
    }

    /// <summary>
    /// Passed through without a range check here, unlike the clamped setters that the presenter's
    /// save path might otherwise rely on.
    /// </summary>
    public int JPEGLuminanceFactor
    {
        get => Get<int>();
        set => Set(value);
    }

    public int JPEGChrominanceFactor
    {
        get => Get<int>();
        set => Set(value);
    }

    public bool UseUncompressedColourPages
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool MaintainCreatedDateOfImportedFile
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool CreateSeparateOutputTextfilebyOCR
    {
        get => Get<bool>();
        set => Set(value);
    }

    /// <summary>
    /// Tab visibility flags. PdfTabVisible and TiffTabVisible follow the file type. OcrTabVisible
    /// follows the file type and then the text-searchable or OCR text-file option.
    /// </summary>
    public bool OcrTabVisible
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool PdfTabVisible
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool TiffTabVisible
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool TextSearchable
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool CorrectOcrText
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool AutomaticallySelectOCRZone
    {
        get => Get<bool>();
        set => Set(value);
    }

    public int FirstPageToOcr
    {
        get => Get<int>();
        set => Set(value);
    }

    public int LastPageToOcr
    {
        get => Get<int>();
        set => Set(value);
    }

    /// <summary>
    /// Holds a format name. The presenter converts it to and from the job's enum value through
    /// PdfFormatNames.
    /// </summary>
    public string PdfFormat
    {
        get => Get<string>();
        set => Set(value);
    }

    public int JpegQuality
    {
        get => Get<int>();
        set => Set(value);
    }

    public bool FastOpen
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool Protected
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool InsertSettingsInPdfKeywords
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool PassThroughOriginalPdfPages
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool IncludeOriginalPdfDocumentMetadata
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool DisplayOutputDocumentCountAtJobCompletion
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool PrintEDRMSRecordNumbersAsBarcodes
    {
        get => Get<bool>();
        set => Set(value);
    }

    /// <summary>
    /// The enabled flag is false under a Lite licence. The message value itself is also forced off
    /// for Lite on both load and save.
    /// </summary>
    public bool DisplayEDRMSRecordNumberMessage
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool DisplayEDRMSRecordNumberMessageEnabled
    {
        get => Get<bool>();
        set => Set(value);
    }

    /// <summary>
    /// Seeded from the message option and the licence on load, then mirrored from
    /// PrintEDRMSRecordNumbersAsBarcodes whenever that changes.
    /// </summary>
    public bool PrintEDRMSRecordNumbersAsBarcodesEnabled
    {
        get => Get<bool>();
        set => Set(value);
    }

    public string OptionalPrefix
    {
        get => Get<string>();
        set => Set(value);
    }

    public bool Append
    {
        get => Get<bool>();
        set => Set(value);
    }

    public string Header
    {
        get => Get<string>();
        set => Set(value);
    }

    public string SelectedMessageBarcode
    {
        get => Get<string>();
        set => Set(value);
    }

    public bool DisplayTheFilePropertiesDialogAfterSavingADocument
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool PromptToSaveFurtherCopies
    {
        get => Get<bool>();
        set => Set(value);
    }

    /// <summary>
    /// The single selected output type. The three booleans that follow are kept mutually exclusive
    /// by the presenter, which sets them from this value and sets this value back when one of them
    /// changes.
    /// </summary>
    public OutputTypeOptions OutputType
    {
        get => Get<OutputTypeOptions>();
        set => Set(value);
    }

    public bool OutputACopyOfTheOriginalImportedDocument
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool OutputTheOriginalImportedDocumentOnly
    {
        get => Get<bool>();
        set => Set(value);
    }

    /// <summary>
    /// Cleared by the presenter whenever OutputType is neither of the two original-document
    /// options.
    /// </summary>
    public bool RetainTheOriginalDocumentsFilename
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool RetainTheOriginalDocumentsFilenameEnabled
    {
        get => Get<bool>();
        set => Set(value);
    }

    public string OutputCopyPath
    {
        get => Get<string>();
        set => Set(value);
    }

    /// <summary>
    /// True only for the copy-of-document and copy-of-original output types.
    /// </summary>
    public bool OutputCopyPathEnabled
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool OutputACopyOfTheImportedIndexFile
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool IncludeOutputSubfolders
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool OutputACopyOfTheDocumentTo
    {
        get => Get<bool>();
        set => Set(value);
    }

    public string CommitDocumentPath
    {
        get => Get<string>();
        set => Set(value);
    }

    public bool EnableCommitDocumentProcessingTo
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool UseVersionNumbersWithDuplicateIndexFiles
    {
        get => Get<bool>();
        set => Set(value);
    }

    /// <summary>
    /// Holds either a job name or the (None) sentinel, which the presenter saves as an empty job
    /// reference.
    /// </summary>
    public string SelectedCascadingJob
    {
        get => Get<string>();
        set => Set(value);
    }

    public string CommandLineArguments
    {
        get => Get<string>();
        set => Set(value);
    }

    public int DocumentLimit
    {
        get => Get<int>();
        set => Set(value);
    }

    public bool DontCreateImages
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool PromptForFilename
    {
        get => Get<bool>();
        set => Set(value);
    }

    /// <summary>
    /// False while (None) is selected.
    /// </summary>
    public bool DocumentLimitEnabled
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool GenerateRedactionLogfiles
    {
        get => Get<bool>();
        set => Set(value);
    }

    /// <summary>
    /// True only with a Pro licence. Without it, the log-files value is forced to false.
    /// </summary>
    public bool GenerateRedactionLogfilesEnabled
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool RedactionsCommandEnabled
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool BrandAnnotationsIntoImages
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool AllowBrandingInColour
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool BrandAnnotationsAsOpaque
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool DisableBrandingAnnotations
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool AddSystemGeneratedAuditStamp
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool UseOpaqueStamp
    {
        get => Get<bool>();
        set => Set(value);
    }

    public string BasicComment
    {
        get => Get<string>();
        set => Set(value);
    }

    /// <summary>
    /// The allowed OCR page sizes. A stored size not in this list loads as the first entry, A5.
    /// </summary>
    public List<string> PageSizeOptions { get; } = new List<string>()
        { "A5", "A4", "A3", "A2", "A1", "Legal", "Letter", "Ledger" };

    public string MaximumOcrPageSize
    {
        get => Get<string>();
        set => Set(value);
    }

    /// <summary>
    /// Blank-page thresholds, copied to and from the job without any conversion.
    /// </summary>
    public decimal BlankPercentage
    {
        get => Get<decimal>();
        set => Set(value);
    }

    public decimal VerticalAreaPercentage
    {
        get => Get<decimal>();
        set => Set(value);
    }

    public decimal HorizontalAreaPercentage
    {
        get => Get<decimal>();
        set => Set(value);
    }

    public bool DeleteBlankPages
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool AlsoDeleteEmptyColourPages
    {
        get => Get<bool>();
        set => Set(value);
    }

    public int ReductionPercentage
    {
        get => Get<int>();
        set => Set(value);
    }

    public int OnPages
    {
        get => Get<int>();
        set => Set(value);
    }

    public int VerticalPageOffset
    {
        get => Get<int>();
        set => Set(value);
    }

    /// <summary>
    /// Copied directly to and from the job's forced audit paper size.
    /// </summary>
    public int SelectedPaperSizeOption
    {
        get => Get<int>();
        set => Set(value);
    }

    /// <summary>
    /// These two flags form the job's AuditStampTextType bit set, with 1 for the AZ index and 2 for
    /// the advanced comment.
    /// </summary>
    public bool AddAZIndex
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool AddAdvancedComment
    {
        get => Get<bool>();
        set => Set(value);
    }

    public string AdvancedComment
    {
        get => Get<string>();
        set => Set(value);
    }

    public string Watermark
    {
        get => Get<string>();
        set => Set(value);
    }

    public bool AddWatermark
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool UseAsBarcodeValue
    {
        get => Get<bool>();
        set => Set(value);
    }

    /// <summary>
    /// Replaced as a whole by the presenter with the naturally sorted barcode template names.
    /// </summary>
    public List<string> Barcodes { get; set; } = new List<string>();

    public string SelectedMarkupBarcode
    {
        get => Get<string>();
        set => Set(value);
    }

    /// <summary>
    /// Read-only reference, so the presenter fills it in place: it clears it, adds the (None)
    /// sentinel, then adds the other job names.
    /// </summary>
    public List<string> CascadingJobs { get; } = new List<string>();

    /// <summary>
    /// A job colour outside these five entries is not selected when settings load.
    /// </summary>
    public List<string> MarkupColours { get; } = new List<string>()
        { "Yellow", "Green", "Red", "Brown", "DarkGreen" };

    public string SelectedMarkupColour
    {
        get => Get<string>();
        set => Set(value);
    }
}
