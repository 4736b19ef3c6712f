/*
 * Shows a route rule's output options in a property grid and writes them back to a
 * RouteRuleConfiguration. Load adds the categories and properties from the configuration.
 * PropertyChanged and PropertyBrowsing react to edits, and Save copies the grid values back onto
 * the same configuration. The static methods load, validate and save the folder and email sections
 * on their own and need no instance. Two instance fields carry state between calls: _isLoading
 * stops change handling while Load builds the grid, and _redactWordSearches holds the redact
 * profiles that the dialog edits from Load until Save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PriraTor.Configuration.Models;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.Pdf;
using PriraTor.Desktop.Routing.UI;
using PriraTor.Desktop.UI.WinForms.Controls;
using PriraTor.Desktop.UI.Wpf.SearchAndRedact;
using PriraTor.Placeholders;
using PriraTor.Windows.Native;
using Microsoft.Extensions.Logging;
using PriraTor.Core.Common;
using PriraTor.Core.Settings;
using PriraTor.Core.Settings.Models.Extensions;
using AppContext = PriraTor.Core.Common.AppContext;
using PropertyGrid = PriraTor.Desktop.UI.WinForms.Controls.PropertyGrid;

namespace PriraTor.Desktop.Settings;

/// <summary>
/// One instance serves one editing session, because _redactWordSearches and _isLoading live on the
/// instance; the folder and email helpers are static and take everything they need as arguments.
/// </summary>
internal class RuleOutputSettings : ISettingsHandler<RouteRuleConfiguration>
{
    private readonly ILogger _logger;
    /// <summary>
    /// These arrays give the lookup choices in display order; each string must equal a case label
    /// in NamingConflictActionFromName or OutputFileTypeFromName, or a saved choice falls through
    /// to the default.
    /// </summary>
    private readonly string[] FILE_NAMING_OPTIONS = { FILE_NAMING_OVERWRITE, FILE_NAMING_SUBVERSION, FILE_NAMING_APPEND, FILE_NAMING_PREPEND };
    private readonly string[] OUTPUT_FILE_FORMATS = { OUTPUT_FILE_FORMAT_TIF, OUTPUT_FILE_FORMAT_PDF, OUTPUT_FILE_FORMAT_TXT, OUTPUT_FILE_FORMAT_RTF, OUTPUT_FILE_FORMAT_DOC, OUTPUT_FILE_FORMAT_DOCX, OUTPUT_FILE_FORMAT_XLS, OUTPUT_FILE_FORMAT_XLSX };

    /// <summary>
    /// Working copy of the search-and-redact profiles: Load replaces it with a deep clone, the
    /// dialog callback in PropertyBrowsing replaces it with the edited list, and Save assigns this
    /// same list reference to the configuration.
    /// </summary>
    List<RedactWordSearchConfiguration> _redactWordSearches = new();
    /// <summary>
    /// Category ids double as grid keys, so EnableAndExpandProperties can enable or disable a whole
    /// category, such as PDF_CATEGORY_ID or IMAGE_ENHANCEMENTS_CATEGORY_ID, through the indexer.
    /// </summary>
    private const string NAME_CATEGORY_ID = "NameCategory";
    private const string FORMAT_CATEGORY_ID = "FormatCategory";
    private const string PDF_CATEGORY_ID = "PdfCategory";
    private const string FOLDER_CATEGORY_ID = "FolderSettings";
    private const string EMAIL_CATEGORY_ID = "EmailSettings";
    private const string COPIES_CATEGORY_ID = "CopiesCategory";
    private const string INDEX_CATEGORY_ID = "IndexCategory";
    private const string IMAGE_ENHANCEMENTS_CATEGORY_ID = "ImageEnhancements";

    private const string BASE_FILE_NAME_PROPERTY_ID = "BaseFileName";
    private const string BASE_FILE_NAME_DESCRIPTION = "Specify the file name to use for output documents, otherwise leave this blank to use the original file name.";
    private const string FILE_NAMING_PROPERTY_ID = "FileNaming";
    private const string FILE_NAMING_DESCRIPTION = "Select the action to use for file name conflicts, default is Sub-Version";
    private const string FILE_TYPE_PROPERTY_ID = "FileType";
    private const string FILE_TYPE_DESCRIPTION = "Specify the output file type to use";
    private const string OCR_PAGE_SIZE_LESS_THAN = "OcrPageSizeLessThan";
    private const string OCR_START_PAGE = "OcrStartPage";
    private const string OCR_END_PAGE = "OcrEndPage";
    private const string TEXT_SEARCHABLE_PROPERTY_ID = "TextSearchable";
    private const string TEXT_SEARCHABLE_DESCRIPTION = "Tick this to create text searchable pdf's";
    private const string PASS_THRU_METADATA_PROPERTY_ID = "PassThruPdfDocumentMetadata";
    private const string PASS_THRU_METADATA_DESCRIPTION = "Pass through the original PDF document XMP metadata.";
    private const string PASS_THRU_PAGES_PROPERTY_ID = "PassThruPdfPages";
    private const string PASS_THRU_PAGES_DESCRIPTION = "Use any available pages from the original source PDF documents instead of the rasterised versions.";
    private const string PDF_FORMAT_PROPERTY_ID = "PdfFormat";
    private const string PDF_FORMAT_DESCRIPTION = "Save PDFs using this format, default is PDF 1.4. We only recommend using PDF/A options when long term archival is required.";
    private const string USE_PDF_PROTECTION_ID = "UsePdfProtection";
    private const string USE_PDF_PROTECTION_DESCRIPTION = "Add a owner or user password to the outputted PDF";
    private const string PDF_OWNER_PASSWORD_ID = "PdfOwnerPassword";
    private const string PDF_OWNER_PASSWORD_DESCRIPTION = "The owner password required to edit, copy or print the outputted PDF";
    private const string PDF_USER_PASSWORD_ID = "PdfUserPassword";
    private const string PDF_USER_PASSWORD_DESCRIPTION = "The user password required to open the outputted PDF";
    private const string FAST_OPEN_PDF_PROPERTY_ID = "FastOpenPdf";
    private const string FAST_OPEN_PDF_DESCRIPTION = "Output PDF that can start display pages before the entire document has been downloaded";

    public const string FOLDER_PATH_PROPERTY_ID = "FolderPath";

    private const string INCLUDE_SUBFOLDER_PROPERTY_ID = "IncludeSubfolder";

    private const string EMAIL_ADDRESS_PROPERTY_ID = "EmailAddress";
    private const string EMAIL_SUBJECT_PROPERTY_ID = "EmailSubject";
    private const string EMAIL_MESSAGE_PROPERTY_ID = "EmailMessage";
    private const string INCLUDE_IMAGE_AS_ATTACHMENT_PROPERTY_ID = "IncludeImageAsAttachment";

    private const string ORIGINAL_DOCUMENT_ONLY_PROPERTY_ID = "OriginalDocumentOnly";
    private const string ORIGINAL_DOCUMENT_COPY_PROPERTY_ID = "OriginalDocumentCopy";
    private const string OUTPUT_DOCUMENT_COPY_PROPERTY_ID = "OutputDocumentCopy";
    private const string OUTPUT_WORKING_TIF_COPY_PROPERTY_ID = "OutputWorkingTifCopy";
    private const string INCLUDE_OUTPUT_FOLDERS_PROPERTY_ID = "IncludeOutputFolders";
    private const string RETAIN_FILENAME_PROPERTY_ID = "RetainFilename";
    private const string OUTPUT_COPY_PATH_PROPERTY_ID = "OutputCopyPath";
    private const string OUTPUT_IMPORTED_INDEX_FILE_PROPERTY_ID = "OutputImportedIndexFile";
    private const string REDACT_WORD_SEARCHES_PROPERTY_ID = "RedactWordSearches";

    /// <summary>
    /// The naming and format strings are both shown to the user and parsed back on save, so
    /// changing the text of one changes what the FromName switches accept.
    /// </summary>
    private const string FILE_NAMING_OVERWRITE = "Overwrite";
    private const string FILE_NAMING_SUBVERSION = "Sub-Version";
    private const string FILE_NAMING_APPEND = "Append";
    private const string FILE_NAMING_PREPEND = "Prepend";

    private const string OUTPUT_FILE_FORMAT_TIF = "TIF";
    private const string OUTPUT_FILE_FORMAT_PDF = "PDF";
    private const string OUTPUT_FILE_FORMAT_TXT = "TXT";
    private const string OUTPUT_FILE_FORMAT_RTF = "RTF";
    private const string OUTPUT_FILE_FORMAT_DOC = "DOC";
    private const string OUTPUT_FILE_FORMAT_DOCX = "DOCX";
    private const string OUTPUT_FILE_FORMAT_XLS = "XLS";
    private const string OUTPUT_FILE_FORMAT_XLSX = "XLSX";

    /// <summary>
    /// True only while Load runs, so PropertyChanged skips recalculation while the grid is still
    /// half built and missing properties that EnableAndExpandProperties reads.
    /// </summary>
    private bool _isLoading = false;

    public RuleOutputSettings(ILogger logger)
    {
        _logger = logger;
    }

    /// <summary>
    /// Maps each format to its display string; any enum value not listed falls back to "TIF", so
    /// the lookup never starts on a value outside OUTPUT_FILE_FORMATS.
    /// </summary>
    private static string OutputFileTypeToName(OutputFileTypes output_file_type)
    {
        switch (output_file_type)
        {
            case OutputFileTypes.TIF:
                return OUTPUT_FILE_FORMAT_TIF;
            case OutputFileTypes.PDF:
                return OUTPUT_FILE_FORMAT_PDF;
            case OutputFileTypes.TXT:
                return OUTPUT_FILE_FORMAT_TXT;
            case OutputFileTypes.RTF:
                return OUTPUT_FILE_FORMAT_RTF;
            case OutputFileTypes.DOC:
                return OUTPUT_FILE_FORMAT_DOC;
            case OutputFileTypes.DOCX:
                return OUTPUT_FILE_FORMAT_DOCX;
            case OutputFileTypes.XLS:
                return OUTPUT_FILE_FORMAT_XLS;
            case OutputFileTypes.XLSX:
                return OUTPUT_FILE_FORMAT_XLSX;
            default:
                return OUTPUT_FILE_FORMAT_TIF;
        }
    }

    /// <summary>
    /// Matching is exact and case-sensitive, so "pdf" or a null value both fall to the default and
    /// give OutputFileTypes.TIF.
    /// </summary>
    private static OutputFileTypes OutputFileTypeFromName(string output_file_type)
    {
        switch (output_file_type)
        {
            case OUTPUT_FILE_FORMAT_TIF:
                return OutputFileTypes.TIF;
            case OUTPUT_FILE_FORMAT_PDF:
                return OutputFileTypes.PDF;
            case OUTPUT_FILE_FORMAT_TXT:
                return OutputFileTypes.TXT;
            case OUTPUT_FILE_FORMAT_RTF:
                return OutputFileTypes.RTF;
            case OUTPUT_FILE_FORMAT_DOC:
                return OutputFileTypes.DOC;
            case OUTPUT_FILE_FORMAT_DOCX:
                return OutputFileTypes.DOCX;
            case OUTPUT_FILE_FORMAT_XLS:
                return OutputFileTypes.XLS;
            case OUTPUT_FILE_FORMAT_XLSX:
                return OutputFileTypes.XLSX;
            default:
                return OutputFileTypes.TIF;
        }
    }

    /// <summary>
    /// The folder path shown is produced by RouteDefaultValues from the stored TargetPath;
    /// SaveFolderSettings uses the matching collapse call, so a path the user leaves at the default
    /// is stored as empty again.
    /// </summary>
    internal static bool LoadFolderSettings (AppContext app_context, PropertyGrid property_grid, RouteRuleConfiguration settings_source)
    {
        property_grid.AddCategory (FOLDER_CATEGORY_ID, string.Empty, "Folder Settings");
        property_grid.AddBrowsableProperty (FOLDER_PATH_PROPERTY_ID, FOLDER_CATEGORY_ID, "When rule is matched, route the document to this directory",
            new RouteDefaultValues(app_context).ExpandTargetPathOrDefault(settings_source.TargetPath), string.Empty, PropertyBrowseButtons.None, false, "Folder Path");
        property_grid.AddCheckBoxProperty (INCLUDE_SUBFOLDER_PROPERTY_ID, FOLDER_CATEGORY_ID, "Recreate the import folder structure for unmatched documents",
            settings_source.RecreateImportSubDirectories, false, "Yes", "No", "Include Subfolder");
        return true;
    }

    /// <summary>
    /// The copy path is checked only when at least one of the original-copy, output-copy or
    /// working-TIF boxes is ticked, which are the same three that enable the path in
    /// EnableAndExpandProperties; "original document only" on its own does not require it.
    /// </summary>
    internal static bool ValidateOutputCopySettings(PropertyGrid property_grid, PlaceholderReplacer placeholder_replacer, IRouteFolderValidator folder_validator, ILogger logger)
    {
        if (property_grid[ORIGINAL_DOCUMENT_COPY_PROPERTY_ID].Checked || property_grid[OUTPUT_DOCUMENT_COPY_PROPERTY_ID].Checked || property_grid[OUTPUT_WORKING_TIF_COPY_PROPERTY_ID].Checked)
        {
            logger.LogDebug("Validating field: Output copy path");
            return folder_validator.IsPathValid(property_grid[OUTPUT_COPY_PATH_PROPERTY_ID].Value, "Output copy path", string.Empty, placeholder_replacer);
        }

        return true;
    }

    /// <summary>
    /// Passes the default target path from default_values to the folder validator together with the
    /// grid value, so the check can compare the two as the trailing note says.
    /// </summary>
    internal static bool ValidateFolderSettings(PropertyGrid property_grid, AppContext app_context, RouteConfiguration route,
        PlaceholderReplacer placeholder_replacer, IRouteFolderValidator folder_validator, RouteDefaultValues default_values, ILogger logger) // default_values needed to compare paths with @Index(DefaultRootOutputPath)
    {
        logger.LogDebug("Validating field: Output Folder");
        return folder_validator.IsPathValid(property_grid[FOLDER_PATH_PROPERTY_ID].Value, "Output Folder", default_values.TargetPath, placeholder_replacer);
    }

    /// <summary>
    /// Reads the grid back in the same shape LoadFolderSettings wrote it: the path through
    /// RouteDefaultValues and the subfolder flag straight from the checkbox.
    /// </summary>
    internal static bool SaveFolderSettings(AppContext app_context, PropertyGrid property_grid, RouteRuleConfiguration settings_source)
    {
        var output_path = property_grid [FOLDER_PATH_PROPERTY_ID].Value;

        // Only store the path if it differs from the default path
        settings_source.TargetPath = new RouteDefaultValues(app_context).CollapseTargetPathOrEmptyIfDefault(output_path);

        settings_source.RecreateImportSubDirectories =
            property_grid [INCLUDE_SUBFOLDER_PROPERTY_ID].Checked;
        return true;
    }

    /// <summary>
    /// Defaults for the subject and message come from a freshly constructed RouteRuleConfiguration,
    /// and the message is resolved with the application name, so the grid shows the built-in text
    /// whenever the stored message is empty.
    /// </summary>
    internal static bool LoadEmailSettings (PropertyGrid property_grid, RouteRuleConfiguration settings_source)
    {
        property_grid.AddCategory (EMAIL_CATEGORY_ID, string.Empty, "Email Settings");
        property_grid.AddTextProperty (EMAIL_ADDRESS_PROPERTY_ID, EMAIL_CATEGORY_ID, "When rule is matched, route the document to this email address.",
            settings_source.EmailToAddress, string.Empty, TextBoxValidations.None, "Email Address");
        property_grid.AddTextProperty (EMAIL_SUBJECT_PROPERTY_ID, EMAIL_CATEGORY_ID, "Subject text to use for email.",
            settings_source.EmailSubject, new RouteRuleConfiguration().EmailSubject, TextBoxValidations.None, "Email Subject");
        property_grid.AddTextProperty (EMAIL_MESSAGE_PROPERTY_ID, EMAIL_CATEGORY_ID, "Enter your custom email message for this routing rule.",
            settings_source.GetTargetEmailMessageOrDefault(ApplicationInstance.ApplicationInfo.ApplicationName), new RouteRuleConfiguration().GetTargetEmailMessageOrDefault(ApplicationInstance.ApplicationInfo.ApplicationName),
            TextBoxValidations.None, "Email Message");
        property_grid.AddCheckBoxProperty(INCLUDE_IMAGE_AS_ATTACHMENT_PROPERTY_ID, EMAIL_CATEGORY_ID, "Include the output document as an email attachment.",
            settings_source.IncludeImageAsEmailAttachment, false, "Yes", "No", "Include Image as Email Attachment");
        return true;
    }

    /// <summary>
    /// Rejects only a null, empty or whitespace address and tells the user; the address format
    /// itself is not checked here.
    /// </summary>
    internal static bool ValidateEmailSettings(PropertyGrid property_grid)
    {
        if (string.IsNullOrWhiteSpace(property_grid[EMAIL_ADDRESS_PROPERTY_ID].Value))
        {
            LoggingNotification.LogInformationAndShowUser("Email Address must not be blank.", string.Empty);
            return false;
        }
        return true;
    }

    /// <summary>
    /// The message goes through SetTargetEmailMessageOrEmptyIfDefault with the same application
    /// name used when loading, so text left equal to the default is not stored as a custom message.
    /// </summary>
    internal static bool SaveEmailSettings(PropertyGrid property_grid, RouteRuleConfiguration settings_source)
    {
        settings_source.EmailToAddress = property_grid [EMAIL_ADDRESS_PROPERTY_ID].Value;
        settings_source.EmailSubject = property_grid [EMAIL_SUBJECT_PROPERTY_ID].Value;
        settings_source.SetTargetEmailMessageOrEmptyIfDefault(ApplicationInstance.ApplicationInfo.ApplicationName, property_grid[EMAIL_MESSAGE_PROPERTY_ID].Value);
        settings_source.IncludeImageAsEmailAttachment = property_grid[INCLUDE_IMAGE_AS_ATTACHMENT_PROPERTY_ID].Checked;
        return true;
    }

    /// <summary>
    /// Builds every output property and then sets enabled and visible states once at the end. Any
    /// exception is logged and gives false. The flag is reset after the catch block, which handles
    /// all exceptions, so PropertyChanged is not left blocked after a failed load.
    /// </summary>
    public bool Load(PropertyGrid property_grid, string category_id, RouteRuleConfiguration settings_source)
    {
        var ret_val = false;

        // Set before any property is added, because adding properties may raise change events that
        // would run EnableAndExpandProperties against properties not created yet.
        _isLoading = true;
        try
        {
            // Categories must exist before properties name them as parents; naming, format and
            // image enhancements sit under the caller's category_id, while the two copy categories
            // are top-level.
            property_grid.AddCategory(NAME_CATEGORY_ID, category_id, "Output Naming");
            property_grid.AddCategory(FORMAT_CATEGORY_ID, category_id, "Output Format");
            // The PDF options are nested under the format category, and EnableAndExpandProperties
            // enables this whole group only when PDF is the chosen type.
            property_grid.AddCategory(PDF_CATEGORY_ID, FORMAT_CATEGORY_ID, "PDF Options");
            property_grid.AddCategory(IMAGE_ENHANCEMENTS_CATEGORY_ID, category_id, "Image Enhancements");
            property_grid.AddCategory(COPIES_CATEGORY_ID, string.Empty, "Copy of Document");
            property_grid.AddCategory(INDEX_CATEGORY_ID, string.Empty, "Copy of Index");

            property_grid.AddTextProperty(
                BASE_FILE_NAME_PROPERTY_ID,
                NAME_CATEGORY_ID,
                BASE_FILE_NAME_DESCRIPTION,
                settings_source.BaseFileName,
                string.Empty,
                TextBoxValidations.None, "Base File Name");

            // The stored enum is turned into its display string for the lookup, and Sub-Version is
            // the default choice.
            property_grid.AddLookupProperty(
                FILE_NAMING_PROPERTY_ID,
                NAME_CATEGORY_ID,
                FILE_NAMING_DESCRIPTION,
                NamingConflictActionToName(settings_source.ExistingFileAction),
                FILE_NAMING_OPTIONS,
                FILE_NAMING_SUBVERSION, true, "File Naming");

            property_grid.AddLookupProperty(
                FILE_TYPE_PROPERTY_ID,
                FORMAT_CATEGORY_ID,
                FILE_TYPE_DESCRIPTION,
                OutputFileTypeToName(settings_source.OutputFileType),
                OUTPUT_FILE_FORMATS,
                OUTPUT_FILE_FORMAT_TIF, true, "File Type");

            property_grid.AddCheckBoxProperty(
                TEXT_SEARCHABLE_PROPERTY_ID,
                PDF_CATEGORY_ID,
                TEXT_SEARCHABLE_DESCRIPTION,
                settings_source.UseTextSearchablePdf,
                false, "Y", "N", "Text Searchable");

            property_grid.AddCheckBoxProperty(
                PASS_THRU_PAGES_PROPERTY_ID,
                PDF_CATEGORY_ID,
                PASS_THRU_PAGES_DESCRIPTION,
                settings_source.PassThruPdfPages,
                false, "Y", "N", "Pass through original PDF pages");

            // This checkbox's parent is the pass-through-pages property id, not a category, so it
            // sits beneath that entry. EnableAndExpandProperties enables it, and keeps it ticked,
            // only while pass-through pages is ticked.
            property_grid.AddCheckBoxProperty(
                PASS_THRU_METADATA_PROPERTY_ID,
                PASS_THRU_PAGES_PROPERTY_ID,
                PASS_THRU_METADATA_DESCRIPTION,
                settings_source.PassThruPdfDocumentMetadata,
                false, "Y", "N", "Pass through original PDF document metadata");

            property_grid.AddCheckBoxProperty(
                FAST_OPEN_PDF_PROPERTY_ID,
                PDF_CATEGORY_ID,
                FAST_OPEN_PDF_DESCRIPTION,
                settings_source.FastOpenPdf,
                false, "Y", "N", "Fast Open PDF");

            // The PDF format is shown and saved through PdfFormatNames, which converts between the
            // enum and the strings in PdfFormatNames.All.
            property_grid.AddLookupProperty(
                PDF_FORMAT_PROPERTY_ID,
                PDF_CATEGORY_ID,
                PDF_FORMAT_DESCRIPTION,
                PdfFormatNames.FromEnum(settings_source.PdfFormat),
                PdfFormatNames.All,
                "PDF 1.4", true, "PDF Format");

            property_grid.AddCheckBoxProperty(
                USE_PDF_PROTECTION_ID,
                PDF_CATEGORY_ID,
                USE_PDF_PROTECTION_DESCRIPTION,
                settings_source.UsePdfProtection,
                false, "Y", "N", "Use PDF Protection");

            // Both password fields are added whatever the settings say; EnableAndExpandProperties
            // hides them unless PDF output and protection are both on.
            property_grid.AddPasswordProperty(
                PDF_OWNER_PASSWORD_ID,
                PDF_CATEGORY_ID,
                PDF_OWNER_PASSWORD_DESCRIPTION,
                settings_source.PdfOwnerPassword,
                string.Empty, "PDF Owner Password");

            property_grid.AddPasswordProperty(
                PDF_USER_PASSWORD_ID,
                PDF_CATEGORY_ID,
                PDF_USER_PASSWORD_DESCRIPTION,
                settings_source.PdfUserPassword,
                string.Empty, "PDF User Password");

            property_grid.AddLookupProperty(
                OCR_PAGE_SIZE_LESS_THAN,
                PDF_CATEGORY_ID,
                "Choose the maximum page paper size that should be OCR'ed. Pages larger than this will not be OCR'ed",
                settings_source.OcrPageSizeLessThan,
                ApplicationConstants.OCR_PAGE_SIZE_OPTIONS,
                "(none)", true, "Don't OCR pages larger than");

            // Page numbers are kept as text with integer validation; Save parses them back and
            // stores 0 when parsing fails.
            property_grid.AddTextProperty(
                OCR_START_PAGE,
                PDF_CATEGORY_ID,
                "Start OCR from this page (0 or 1 = 1st page, 2 = 2nd page, -1 = last page, -2 = 2nd last page)",
                $"{settings_source.OcrStartPage}",
                "0",
                TextBoxValidations.Integer, "OCR Start Page");

            property_grid.AddTextProperty(
                OCR_END_PAGE,
                PDF_CATEGORY_ID,
                "Last page to OCR (1 = 1st page, 2 = 2nd page, 0 or -1 = last page, -2 = 2nd last page)",
                $"{settings_source.OcrEndPage}",
                "0",
                TextBoxValidations.Integer, "OCR End Page");

            // This entry holds no value in the grid; its edit button is handled in
            // PropertyBrowsing, which opens the search-and-redact dialog on _redactWordSearches.
            property_grid.Properties.AddButtonProperty(
                REDACT_WORD_SEARCHES_PROPERTY_ID,
                IMAGE_ENHANCEMENTS_CATEGORY_ID,
                "Search for and redact words before output to the target file type.",
                "Edit", "Search and Redact Profiles",
                true, true);

            // Deep-cloning each profile means dialog edits touch only this working list and never
            // the configuration until Save; a null list becomes an empty one.
            _redactWordSearches = settings_source.OutputRedactWordSearches?.Select(profile => profile.DeepClone()).ToList() ?? new List<RedactWordSearchConfiguration>();


            property_grid.AddCheckBoxProperty(
                ORIGINAL_DOCUMENT_ONLY_PROPERTY_ID,
                COPIES_CATEGORY_ID,
                "Only output a copy of the imported document (unmodified)",
                settings_source.OutputOriginalDocumentOnly,
                false, "Y", "N", "Output the original imported document only");
            property_grid.AddCheckBoxProperty(
                ORIGINAL_DOCUMENT_COPY_PROPERTY_ID,
                COPIES_CATEGORY_ID,
                "Also output a copy of the imported document (unmodified)",
                settings_source.OutputOriginalDocument,
                false, "Yes", "No", "Output a copy of the original imported document");
            property_grid.AddCheckBoxProperty(
                OUTPUT_DOCUMENT_COPY_PROPERTY_ID,
                COPIES_CATEGORY_ID,
                "Also output a copy of the output document",
                settings_source.OutputCopyOfDocument,
                false, "Yes", "No", "Output a copy of the output document");
            property_grid.AddCheckBoxProperty(
                OUTPUT_WORKING_TIF_COPY_PROPERTY_ID,
                COPIES_CATEGORY_ID,
                "Also output a copy of the working TIFF",
                settings_source.OutputCopyOfWorkingTif,
                false, "Yes", "No", "Output a copy of the working TIFF");
            // The only copy option that defaults to ticked.
            property_grid.AddCheckBoxProperty(
                INCLUDE_OUTPUT_FOLDERS_PROPERTY_ID,
                COPIES_CATEGORY_ID,
                "Include any subfolders that are created when saving the output document",
                settings_source.OutputIncludeSubfolders,
                true, "Yes", "No", "Include Output Subfolders");
            property_grid.AddCheckBoxProperty(
                RETAIN_FILENAME_PROPERTY_ID,
                COPIES_CATEGORY_ID,
                "Retain the original document's filename",
                settings_source.RetainOriginalFilename,
                false, "Yes", "No", "Retain the original document's filename");
            property_grid.AddBrowsableProperty(
                OUTPUT_COPY_PATH_PROPERTY_ID,
                COPIES_CATEGORY_ID,
                "Folder path where document copies are saved",
                settings_source.OutputOriginalFolder,
                string.Empty, PropertyBrowseButtons.None, false,"Output copy path");

            property_grid.AddCheckBoxProperty(
                OUTPUT_IMPORTED_INDEX_FILE_PROPERTY_ID,
                INDEX_CATEGORY_ID,
                "Output a copy of the imported index file",
                settings_source.OutputImportedIndexFile,
                false, "Yes", "No", "Output a copy of the imported index file");

            // Run once here because PropertyChanged ignored every change raised while _isLoading
            // was true.
            EnableAndExpandProperties(property_grid);

            ret_val = true;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            ret_val = false;
        }
        _isLoading = false;

        return ret_val;
    }

    /// <summary>
    /// Copies every grid value onto settings_source; any exception is logged and gives false, which
    /// may leave the configuration partly updated.
    /// </summary>
    public bool Save(PropertyGrid property_grid, string category_id, RouteRuleConfiguration settings_source)
    {
        try
        {
            settings_source.BaseFileName = property_grid[BASE_FILE_NAME_PROPERTY_ID].Value;

            settings_source.OutputOriginalDocumentOnly = property_grid[ORIGINAL_DOCUMENT_ONLY_PROPERTY_ID].Checked;
            // Unknown or null text from the lookup becomes TIF through OutputFileTypeFromName, and
            // an unknown naming string becomes SubVersion.
            settings_source.OutputFileType = OutputFileTypeFromName(property_grid[FILE_TYPE_PROPERTY_ID].Value);

            settings_source.ExistingFileAction = NamingConflictActionFromName(property_grid[FILE_NAMING_PROPERTY_ID].Value);
            settings_source.PdfFormat = PdfFormatNames.ToEnum(property_grid[PDF_FORMAT_PROPERTY_ID].Value);
            settings_source.FastOpenPdf = property_grid[FAST_OPEN_PDF_PROPERTY_ID].Checked;

            settings_source.UsePdfProtection = property_grid[USE_PDF_PROTECTION_ID].Checked;
            // Both passwords are wrapped in SecretSetting whether or not protection is ticked, so
            // hidden password values are still saved.
            settings_source.PdfOwnerPassword = new SecretSetting(property_grid[PDF_OWNER_PASSWORD_ID].Value);
            settings_source.PdfUserPassword = new SecretSetting(property_grid[PDF_USER_PASSWORD_ID].Value);

            settings_source.UseTextSearchablePdf = property_grid[TEXT_SEARCHABLE_PROPERTY_ID].Checked;
            settings_source.PassThruPdfDocumentMetadata = property_grid[PASS_THRU_METADATA_PROPERTY_ID].Checked;
            settings_source.PassThruPdfPages = property_grid[PASS_THRU_PAGES_PROPERTY_ID].Checked;
            settings_source.OcrPageSizeLessThan = property_grid[OCR_PAGE_SIZE_LESS_THAN].Value;

            // A blank or non-numeric entry becomes 0, which the descriptions treat as the first
            // page for the start and the last page for the end; "-2" parses to -2, meaning the
            // second last page.
            settings_source.OcrStartPage = int.TryParse(property_grid[OCR_START_PAGE].Value, out var start_page_val) ? start_page_val : 0;
            settings_source.OcrEndPage = int.TryParse(property_grid[OCR_END_PAGE].Value, out var end_page_val) ? end_page_val : 0;

            // The configuration takes the working list itself, so later dialog edits in this
            // session also replace the field that Save reads on its next call.
            settings_source.OutputRedactWordSearches = _redactWordSearches;

            // At most one of the three document-copy flags is saved, in priority order only, then
            // original copy, then output copy; for example, ticks on both original copy and output
            // copy save only OutputOriginalDocument = true. The grid normally disables the
            // conflicting boxes, but this chain decides the result if several are ticked anyway.
            if (property_grid[ORIGINAL_DOCUMENT_ONLY_PROPERTY_ID].Checked)
            {
                settings_source.OutputOriginalDocumentOnly = true;
                settings_source.OutputOriginalDocument = false;
                settings_source.OutputCopyOfDocument = false;
            }
            else if (property_grid[ORIGINAL_DOCUMENT_COPY_PROPERTY_ID].Checked)
            {
                settings_source.OutputOriginalDocumentOnly = false;
                settings_source.OutputOriginalDocument = true;
                settings_source.OutputCopyOfDocument = false;
            }
            else if(property_grid[OUTPUT_DOCUMENT_COPY_PROPERTY_ID].Checked)
            { 
                settings_source.OutputOriginalDocumentOnly = false;
                settings_source.OutputOriginalDocument = false;
                settings_source.OutputCopyOfDocument = true;
            }
            else 
            {
                settings_source.OutputOriginalDocumentOnly = false;
                settings_source.OutputOriginalDocument = false;
                settings_source.OutputCopyOfDocument = false;
            }

            // The working-TIF copy is independent of the three exclusive flags above and is saved
            // as ticked.
            settings_source.OutputCopyOfWorkingTif = property_grid[OUTPUT_WORKING_TIF_COPY_PROPERTY_ID].Checked;
            settings_source.OutputIncludeSubfolders = property_grid[INCLUDE_OUTPUT_FOLDERS_PROPERTY_ID].Checked;
            settings_source.RetainOriginalFilename = property_grid[RETAIN_FILENAME_PROPERTY_ID].Checked;
            // The copy path is wrapped in PathSetting even when empty or when no copy option is
            // ticked.
            settings_source.OutputOriginalFolder = new PathSetting(property_grid[OUTPUT_COPY_PATH_PROPERTY_ID].Value);
            settings_source.OutputImportedIndexFile = property_grid[OUTPUT_IMPORTED_INDEX_FILE_PROPERTY_ID].Checked;

            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return false;
        }
    }

    /// <summary>
    /// Handles browse and button clicks by property id. Folder choices come back through the ref
    /// current_value, while the redact dialog changes only _redactWordSearches and leaves
    /// current_value as it was. Exceptions are logged and not rethrown, so a failed browse leaves
    /// the value unchanged.
    /// </summary>
    public void PropertyBrowsing(AppContext app_context, IWin32Window owner_window, string property_id, RouteConfiguration route_settings, PlaceholderReplacer placeholder_replacer,
        PropertyGrid property_grid, ref string current_value, ref bool cancel_change)
    {
        try
        {
            switch (property_id)
            {
                case FOLDER_PATH_PROPERTY_ID:
                    current_value = SelectFolderPath(placeholder_replacer, "Folder Path", current_value);
                    break;

                case OUTPUT_COPY_PATH_PROPERTY_ID:
                    current_value = SelectFolderPath(placeholder_replacer, "Output Copy Path", current_value);
                    break;

                case REDACT_WORD_SEARCHES_PROPERTY_ID:
                    _logger.LogInformation("Showing SearchAndRedactView");
                    // The callback replaces the working list with the profiles the dialog returns;
                    // the settings object is updated only when Save runs.
                    SearchAndRedactView.ShowAdminDialog(_redactWordSearches, search_profiles =>
                    {
                        _logger.LogInformation("Saving search and redact profiles changes to Route");
                        _redactWordSearches = search_profiles;
                    }, app_context, owner_window, RedactTriggers.Imported, _logger);
                    break;
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// The property id and settings are not inspected: any change reruns the full enable and
    /// visibility pass, except while Load is still building the grid.
    /// </summary>
    public void PropertyChanged(PropertyGrid property_grid, string property_id, RouteRuleConfiguration settings_source)
    {
        if (!_isLoading)
            EnableAndExpandProperties(property_grid);
    }

    /// <summary>
    /// Derives enabled and visible states from the current checkbox and lookup values. For example,
    /// file type PDF with "original only" unticked and text searchable unticked enables the PDF
    /// category but disables the three OCR fields. When PDF is not active, the inner PDF fields
    /// keep their previous states and only the category is disabled.
    /// </summary>
    private void EnableAndExpandProperties(PropertyGrid property_grid)
    {
        // Choosing "original document only" makes the output format irrelevant, so the file type
        // lookup is disabled, and PDF options are treated as off through output_file_type_pdf.
        property_grid[FILE_TYPE_PROPERTY_ID].Enabled =
            !property_grid[ORIGINAL_DOCUMENT_ONLY_PROPERTY_ID].Checked;
        var output_file_type_pdf =
            property_grid[FILE_TYPE_PROPERTY_ID].Value == OUTPUT_FILE_FORMAT_PDF &&
            !property_grid[ORIGINAL_DOCUMENT_ONLY_PROPERTY_ID].Checked;
        property_grid[PDF_CATEGORY_ID].Enabled = output_file_type_pdf;
        if (output_file_type_pdf)
        {
            property_grid[OCR_PAGE_SIZE_LESS_THAN].Enabled = property_grid[TEXT_SEARCHABLE_PROPERTY_ID].Checked;
            property_grid[OCR_START_PAGE].Enabled = property_grid[TEXT_SEARCHABLE_PROPERTY_ID].Checked;
            property_grid[OCR_END_PAGE].Enabled = property_grid[TEXT_SEARCHABLE_PROPERTY_ID].Checked;
            property_grid[PASS_THRU_METADATA_PROPERTY_ID].Enabled =
                property_grid[PASS_THRU_PAGES_PROPERTY_ID].Checked;

            // Unticking pass-through pages also clears the metadata box, so metadata pass-through
            // is never saved as on while pages are rasterised.
            if (!property_grid[PASS_THRU_PAGES_PROPERTY_ID].Checked)
                property_grid[PASS_THRU_METADATA_PROPERTY_ID].Checked = false;
        }

        // Each of the three exclusive copy options is enabled only while the other two are
        // unticked, so once one is ticked the others grey out until it is cleared.
        property_grid[ORIGINAL_DOCUMENT_ONLY_PROPERTY_ID].Enabled =
            !property_grid[ORIGINAL_DOCUMENT_COPY_PROPERTY_ID].Checked &&
            !property_grid[OUTPUT_DOCUMENT_COPY_PROPERTY_ID].Checked;
        property_grid[ORIGINAL_DOCUMENT_COPY_PROPERTY_ID].Enabled =
            !property_grid[ORIGINAL_DOCUMENT_ONLY_PROPERTY_ID].Checked &&
            !property_grid[OUTPUT_DOCUMENT_COPY_PROPERTY_ID].Checked;
        property_grid[OUTPUT_DOCUMENT_COPY_PROPERTY_ID].Enabled =
            !property_grid[ORIGINAL_DOCUMENT_COPY_PROPERTY_ID].Checked &&
            !property_grid[ORIGINAL_DOCUMENT_ONLY_PROPERTY_ID].Checked;
        // Keeping the original filename applies only when the original document itself is output,
        // as a copy or on its own.
        property_grid[RETAIN_FILENAME_PROPERTY_ID].Enabled =
            property_grid[ORIGINAL_DOCUMENT_COPY_PROPERTY_ID].Checked ||
            property_grid[ORIGINAL_DOCUMENT_ONLY_PROPERTY_ID].Checked;
        // The copy path is needed only by the three options that write an extra copy, the same set
        // ValidateOutputCopySettings checks.
        property_grid[OUTPUT_COPY_PATH_PROPERTY_ID].Enabled =
            property_grid[ORIGINAL_DOCUMENT_COPY_PROPERTY_ID].Checked ||
            property_grid[OUTPUT_DOCUMENT_COPY_PROPERTY_ID].Checked ||
            property_grid[OUTPUT_WORKING_TIF_COPY_PROPERTY_ID].Checked;

        // Image enhancements are disabled when only the original is output, or when PDF output
        // passes original pages through, since neither path uses enhanced images.
        property_grid[IMAGE_ENHANCEMENTS_CATEGORY_ID].Enabled =
            !property_grid[ORIGINAL_DOCUMENT_ONLY_PROPERTY_ID].Checked &&
            (!output_file_type_pdf || !property_grid[PASS_THRU_PAGES_PROPERTY_ID].Checked);

        // Passwords are shown only when the output is PDF and protection is ticked; hiding them
        // does not clear their values.
        var using_password = output_file_type_pdf && property_grid[USE_PDF_PROTECTION_ID].Checked;
        property_grid[PDF_OWNER_PASSWORD_ID].Visible = using_password;
        property_grid[PDF_USER_PASSWORD_ID].Visible = using_password;
    }

    /// <summary>
    /// Any enum value without a case returns Sub-Version, the same default the lookup uses.
    /// </summary>
    private static string NamingConflictActionToName(NamingConflictActions input_value)
    {
        switch (input_value)
        {
            case NamingConflictActions.SubVersion:
                return FILE_NAMING_SUBVERSION;
            case NamingConflictActions.Overwrite:
                return FILE_NAMING_OVERWRITE;
            case NamingConflictActions.Append:
                return FILE_NAMING_APPEND;
            case NamingConflictActions.Prepend:
                return FILE_NAMING_PREPEND;
        }
        return FILE_NAMING_SUBVERSION;
    }

    /// <summary>
    /// Parsing is exact and case-sensitive; null or unrecognised text becomes SubVersion.
    /// </summary>
    private static NamingConflictActions NamingConflictActionFromName(string input_value)
    {
        switch (input_value)
        {
            case FILE_NAMING_OVERWRITE:
                return NamingConflictActions.Overwrite;
            case FILE_NAMING_SUBVERSION:
                return NamingConflictActions.SubVersion;
            case FILE_NAMING_APPEND:
                return NamingConflictActions.Append;
            case FILE_NAMING_PREPEND:
                return NamingConflictActions.Prepend;
        }
        return NamingConflictActions.SubVersion;
    }

    /// <summary>
    /// Opens the folder browser at the current path with its placeholders replaced. It returns the
    /// chosen folder only when the dialog succeeds and the choice differs, ignoring case, from that
    /// expanded path. Otherwise it returns the original text, so a path containing placeholders is
    /// kept as typed when the user re-selects the folder it already points to or cancels.
    /// </summary>
    private string SelectFolderPath(PlaceholderReplacer placeholder_replacer, string path_name, string current_folder_path)
    {
        try
        {
            var path_select_rtn = placeholder_replacer.Replace(current_folder_path);
            if (OIFileDialog.BrowseForFolder(null, "Select " + path_name + " Directory", path_select_rtn, out var selected_path) &&
                !String.Equals(selected_path, path_select_rtn, StringComparison.CurrentCultureIgnoreCase))
                return selected_path;
        }
        catch (Exception ex)
        {
            // Errors from placeholder replacement or the dialog are logged, and the unchanged
            // input is returned as if the user cancelled.
            _logger.LogError("{ex}", ex);
        }
        return current_folder_path;
    }
}
