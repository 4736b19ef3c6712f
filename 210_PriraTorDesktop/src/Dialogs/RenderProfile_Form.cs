/*
 * Runs a modal dialog where the user picks one render type from a combo box and edits that type's
 * settings in a property grid. ShowRenderProfileSettings stores the caller's profile list and
 * hands SetupForm to ShowOIDialog. SetupForm builds the display-text mappers, fills the combo with
 * the licensed type names, selects PDF and loads the PDF profile. Each grid edit triggers
 * UpdateProperties, which shows, hides, enables or disables rows by render type and by a few
 * checkbox and list values. Switching type, or pressing OK, first validates and writes the grid
 * back into _currentProfile through SaveProfileSettings, and a failed save keeps the old type
 * selected or keeps the dialog open.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using PriraTor.Collections;
using PriraTor.Core.Common;
using PriraTor.Configuration.Models;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.Settings.Models.Extensions;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Dialogs
{
    /// <summary>
    /// Dialog form for editing render profiles.
    /// </summary>
    internal partial class RenderProfile_Form : UI.WinForms.FenveTia
    {
        // Constants
        private const string PDF_PROFILE_NAME = "PDF";
        /// <summary>
        /// Display names for the render types. Each one is both the text shown in
        /// RenderProfileComboBox and the key that RenderTypeFromName and RenderTypeToName match on,
        /// so renaming one changes the combo text and the lookups in both directions together.
        /// </summary>
        private const string IMAGE_PROFILE_NAME = "Image";
        private const string EMAIL_PROFILE_NAME = "Email";
        private const string MSEXCEL_PROFILE_NAME = "Microsoft Excel";
        private const string MSWORD_PROFILE_NAME = "Microsoft Word";
        private const string MSPOWERPOINT_PROFILE_NAME = "Microsoft PowerPoint";
        private const string CAD_DRAWING_PROFILE_NAME = "CAD Drawing";
        /// <summary>
        /// CUSTOM_PROFILE is also the page-size text that UpdateProperties compares against to
        /// enable the custom paper height and width rows.
        /// </summary>
        private const string CUSTOM_PROFILE = "Custom";
        private const string ZIP_ARCHIVE_PROFILE = "ZIP Archive";

        /// <summary>
        /// Keys passed to the MainPropertyGrid indexer. The same key is used in UpdateProperties
        /// for visibility, in SaveProfileSettings for reading the value and in the validators for
        /// the resolution checks.
        /// </summary>
        private const string RESOLUTION_PROPERTY_ID = "Resolution";
        private const string PAGE_SIZE_PROPERTY_ID = "PageSize";
        private const string CUSTOM_PAPER_HEIGHT_PROPERTY_ID = "CustomPaperHeight";
        private const string CUSTOM_PAPER_WIDTH_PROPERTY_ID = "CustomPaperWidth";
        private const string LANDSCAPE_PROPERTY_ID = "Landscape";
        private const string IMAGE_MIN_RESOLUTION_PROPERTY_ID = "ImageResolutionMin";
        private const string IMAGE_MAX_RESOLUTION_PROPERTY_ID = "ImageResolutionMax";
        private const string PDF_MIN_RESOLUTION_PROPERTY_ID = "PdfResolutionMin";
        private const string PDF_MAX_RESOLUTION_PROPERTY_ID = "PdfResolutionMax";
        private const string COLOUR_CONVERSION_PROPERTY_ID = "PdfColourConversion";
        private const string INCLUDE_BODY_PROPERTY_ID = "IncludeBody";
        private const string INCLUDE_HEADER_PROPERTY_ID = "IncludeHeader";
        private const string INCLUDE_IMAGES_PROPERTY_ID = "IncludeImages";
        private const string IMAGE_ATTACHMENT_FILTER = "ImageAttachmentFilter";
        private const string INCLUDE_DOCUMENTS_PROPERTY_ID = "IncludeDocuments";
        private const string REMOVE_OFFICE_DOCUMENT_TRACKING_CHANGES = "RemoveOfficeDocumentTrackingChanges";
        private const string DOCUMENT_ATTACHMENT_FILTER_ID = "DocumentAttachmentFilter";
        private const string DOCUMENT_ATTACHMENT_EXCLUSIONS_ID = "DocumentAttachmentExclusions";
        private const string SEPARATOR_TYPE_PROPERTY_ID = "InsertSeparators";
        private const string INCLUDE_ZIP_SUMMARY_ID = "IncludeZipSummary";
        private const string LAYOUT_NAME_PROPERTY_ID = "LayoutName";
        private const string FILE_NAME_FILTER_PROPERTY_ID = "FileNameFilter";
        private const string RUN_COMMAND_PROPERTY_ID = "RunCommand";
        private const string OUTPUT_FILE_PATH_PROPERTY_ID = "OutputFilePath";

        // Member Variables
        private ValueMapper<IncludeBodyModes, string> _includeBodyMapper;
        /// <summary>
        /// Both mappers pair an enum value with the text the grid shows. SaveProfileSettings and
        /// UpdateProperties index them with the grid's string value to get the enum back, so
        /// changing a display string here changes which grid text maps to which mode.
        /// </summary>
        private ValueMapper<CombineFileActions, string> _separatorTypesMapper;
        /// <summary>
        /// A fresh configuration whose values are the fallbacks when a numeric grid value fails to
        /// parse in SaveProfileSettings. For example, a Resolution text of "abc" saves
        /// _defaultRenderProfileConfiguration.Resolution.
        /// </summary>
        private readonly RenderProfileConfiguration _defaultRenderProfileConfiguration = new RenderProfileConfiguration();
        /// <summary>
        /// The caller's list, kept by reference rather than copied. SaveProfileSettings writes into
        /// the profile objects that ItemByType returns from it.
        /// </summary>
        private List<RenderProfileConfiguration> _renderProfiles;
        /// <summary>
        /// The profile whose settings the grid is editing. Its RenderType drives UpdateProperties
        /// and ValidateSettings, and the combo handler replaces it only after a successful save.
        /// </summary>
        private RenderProfileConfiguration _currentProfile;
        /// <summary>
        /// While either flag is true, the combo and grid change handlers return early. This keeps
        /// updates the form makes to its own controls from triggering saves, profile switches or
        /// visibility changes.
        /// </summary>
        private bool _isInitialising;
        private bool _isLoading;

        /// <summary>
        /// Passes the context and logger to the base form. The profile list is not supplied until
        /// ShowRenderProfileSettings, so no profile data is touched here.
        /// </summary>
        public RenderProfile_Form(PriraTor.Core.Common.AppContext app_context, ILogger logger)
            : base(app_context, logger)
        {
            InitializeComponent();
        }

        #region Public Methods

        /// <summary>
        /// Opens the render profile dialog.
        /// </summary>
        /// <param name="render_profiles">A object containing the render profiles to be edited. If changes are saved these
        /// changes will be applied to the passed render_profiles object.</param>
        /// <param name="owner">The owner window.</param>
        /// <returns>Returns a <see cref="DialogResult"/> value.</returns>
        public DialogResult ShowRenderProfileSettings(List<RenderProfileConfiguration> render_profiles, IWin32Window owner)
        {
            // Must be stored before ShowOIDialog is given SetupForm, because SetupForm reads
            // _renderProfiles to find the PDF profile.
            _renderProfiles = render_profiles;

            // SetupForm is handed over as a callback rather than called here. Its bool result
            // reports whether setup succeeded.
            return ShowOIDialog(owner, SetupForm);
        }
        #endregion

        #region Private Methods

        private bool SetupForm()
        {
            bool result = false;
            // Set before any control is filled, so the SelectedIndexChanged raised by selecting
            // PDF and any PropertyChanged raised while loading the grid are ignored. It is cleared
            // after the try/catch, so the handlers become active again even when setup fails.
            _isInitialising = true;

            try
            {
                // Display strings for each body mode. For example, grid text "Append to Each
                // Document" maps back to IncludeBodyModes.AppendPerDocument.
                _includeBodyMapper = new ValueMapper<IncludeBodyModes, string>()
                    .Add(IncludeBodyModes.Ignore, "Ignore")
                    .Add(IncludeBodyModes.Append, "Append")
                    .Add(IncludeBodyModes.Prepend, "Prepend")
                    .Add(IncludeBodyModes.AppendPerDocument, "Append to Each Document")
                    .Add(IncludeBodyModes.PreprendPerDocument, "Prepend to Each Document");


                _separatorTypesMapper = new ValueMapper<CombineFileActions, string>()
                    .Add(CombineFileActions.None, "As a Single Document")
                    .Add(CombineFileActions.MergeFilesAsSeparateDocuments, "As Separate Documents")
                    .Add(CombineFileActions.MergeFilesAndAddSeparatorPages, "With Separator Pages");

                // The PDF profile is fetched first so it matches the PDF entry selected in the
                // combo just below.
                _currentProfile = _renderProfiles.ItemByType(RenderTypes.Pdf, true, _logger);
                
                // load up the profile types that are currently licensed
                FormUtil.FillComboBox(RenderProfileComboBox, GetLicensedRenderProfileNames(), true, false);

                // select the default profile type
                FormUtil.SafeComboBoxTextSelect(RenderProfileComboBox, PDF_PROFILE_NAME);

                // Runs after the combo selection, so the combo and the loaded profile both refer
                // to PDF.
                LoadProfileSettings(_currentProfile);
                result = true;
            }
            catch (Exception ex)
            {
                // Any exception during setup is logged and becomes a false result instead of
                // propagating.
                _logger.LogError(ex, ex.ToString());
                result = false;
            }
            _isInitialising = false;
            return result;
        }
   
        /// <summary>
        /// Used by the OK button. It wraps SaveProfileSettings so that an exception becomes false
        /// and the dialog stays open.
        /// </summary>
        private bool SaveSettings()
        {
            try
            {
                return SaveProfileSettings(_currentProfile);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Copies every grid row into profile_settings, including rows that UpdateProperties has
        /// hidden for this render type, but only when ValidateSettings passes. If validation fails,
        /// nothing is written and the method returns false. Numeric text goes through ToInt32 or
        /// ToDecimal with the default configuration as fallback, and text rows are copied
        /// unchanged.
        /// </summary>
        private bool SaveProfileSettings(RenderProfileConfiguration profile_settings)
        {
        	bool result = false;

        	try
        	{
        		if (ValidateSettings())
        		{
        			// For example, a Resolution of "300" saves 300, but "300dpi" or an empty cell
        			// saves the default configuration's Resolution instead of failing.
        			profile_settings.Resolution = ToInt32(MainPropertyGrid[RESOLUTION_PROPERTY_ID].Value, _defaultRenderProfileConfiguration.Resolution);
					profile_settings.PaperSize = MainPropertyGrid[PAGE_SIZE_PROPERTY_ID].Value;
					profile_settings.CustomPaperHeight = ToDecimal(MainPropertyGrid[CUSTOM_PAPER_HEIGHT_PROPERTY_ID].Value, _defaultRenderProfileConfiguration.CustomPaperHeight);
					profile_settings.CustomPaperWidth = ToDecimal(MainPropertyGrid[CUSTOM_PAPER_WIDTH_PROPERTY_ID].Value, _defaultRenderProfileConfiguration.CustomPaperWidth);
					// Checkbox rows are read through Checked rather than Value.
					profile_settings.Landscape = MainPropertyGrid[LANDSCAPE_PROPERTY_ID].Checked;
					profile_settings.ImageResolutionMin = ToInt32(MainPropertyGrid[IMAGE_MIN_RESOLUTION_PROPERTY_ID].Value, _defaultRenderProfileConfiguration.ImageResolutionMin);
					profile_settings.ImageResolutionMax = ToInt32(MainPropertyGrid[IMAGE_MAX_RESOLUTION_PROPERTY_ID].Value, _defaultRenderProfileConfiguration.ImageResolutionMax);
					profile_settings.PdfImportResolutionMin = ToInt32(MainPropertyGrid[PDF_MIN_RESOLUTION_PROPERTY_ID].Value, _defaultRenderProfileConfiguration.PdfImportResolutionMin);
					profile_settings.PdfImportResolutionMax = ToInt32(MainPropertyGrid[PDF_MAX_RESOLUTION_PROPERTY_ID].Value, _defaultRenderProfileConfiguration.PdfImportResolutionMax);
					profile_settings.ImportPdfColourConversion = MainPropertyGrid[COLOUR_CONVERSION_PROPERTY_ID].Value;
					profile_settings.IncludeZipSummary = MainPropertyGrid[INCLUDE_ZIP_SUMMARY_ID].Checked;
					// The grid's displayed text is turned back into the enum through the mapper
					// built in SetupForm.
					profile_settings.IncludeEmailBody = _includeBodyMapper[MainPropertyGrid[INCLUDE_BODY_PROPERTY_ID].Value];
					profile_settings.IncludeEmailHeader = MainPropertyGrid[INCLUDE_HEADER_PROPERTY_ID].Checked;
					profile_settings.IncludeAttachedImages = MainPropertyGrid[INCLUDE_IMAGES_PROPERTY_ID].Checked;
					profile_settings.ImageAttachmentFilter = MainPropertyGrid[IMAGE_ATTACHMENT_FILTER].Value;
					profile_settings.IncludeAttachedDocuments = MainPropertyGrid[INCLUDE_DOCUMENTS_PROPERTY_ID].Checked;
					profile_settings.RemoveOfficeDocumentTrackingChanges = MainPropertyGrid[REMOVE_OFFICE_DOCUMENT_TRACKING_CHANGES].Checked;
					profile_settings.DocumentAttachmentFilter = MainPropertyGrid[DOCUMENT_ATTACHMENT_FILTER_ID].Value;
					profile_settings.DocumentAttachmentExclusions = MainPropertyGrid[DOCUMENT_ATTACHMENT_EXCLUSIONS_ID].Value;
					// For example, "With Separator Pages" becomes
					// CombineFileActions.MergeFilesAndAddSeparatorPages.
					profile_settings.CombineAttachmentsAction = _separatorTypesMapper[MainPropertyGrid[SEPARATOR_TYPE_PROPERTY_ID].Value];
					profile_settings.DrawingLayoutName = MainPropertyGrid[LAYOUT_NAME_PROPERTY_ID].Value;
					profile_settings.FileNameFilter = MainPropertyGrid[FILE_NAME_FILTER_PROPERTY_ID].Value;
					profile_settings.RunCommand = MainPropertyGrid[RUN_COMMAND_PROPERTY_ID].Value;
					profile_settings.OutputFilePath = MainPropertyGrid[OUTPUT_FILE_PATH_PROPERTY_ID].Value;
				
					result = true;
				}
			}
        	catch (Exception ex)
        	{
        		// If an exception occurs part-way through, the fields assigned before it stay
        		// changed on the profile and the method returns false.
        		_logger.LogError(ex, ex.ToString());
        		result = false;
        	}
        	
        	
        	return result;
        }

        /// <summary>
        /// Returns default_value whenever int.TryParse fails. That covers null, empty or
        /// non-numeric text, decimals such as "1.5", and numbers outside the Int32 range such as
        /// "3000000000".
        /// </summary>
        private int ToInt32(string value, int default_value)
        {
            int result;

            if (!int.TryParse(value, out result))
            {
                return default_value;
            }

            return result;
        }

        /// <summary>
        /// Follows the same fallback rule as ToInt32 but uses decimal.TryParse. That call parses
        /// with the current culture's separators, so the same text can yield different values under
        /// different cultures.
        /// </summary>
        private decimal ToDecimal(string value, decimal default_value)
        {
            decimal result;

            if (!decimal.TryParse(value, out result))
            {
                return default_value;
            }

            return result;
        }

        /// <summary>
        /// Ignores changes made while the form fills its controls. property_id and new_value are
        /// not used, so each change recomputes the state of the whole grid.
        /// </summary>
        private void mainPropertyGrid_PropertyChanged(string property_id, string new_value)
        {
            if (!_isInitialising && !_isLoading)
            {
               UpdateProperties();
            }
        }

        /// <summary>
        /// Recomputes Visible and Enabled for every row from _currentProfile.RenderType and the
        /// current grid values. It writes no values, so calling it again with the same inputs gives
        /// the same result.
        /// </summary>
        private void UpdateProperties()
        {
            bool isImageProfile = _currentProfile.RenderType == RenderTypes.Image;
            bool isPdfProfile = _currentProfile.RenderType == RenderTypes.Pdf;
            bool isEmailProfile = _currentProfile.RenderType == RenderTypes.Email;
            bool isCadProfile = _currentProfile.RenderType == RenderTypes.CadDrawing;
            bool isCustomProfile = _currentProfile.RenderType == RenderTypes.Custom;
            bool isOfficeDocumentProfile = (_currentProfile.RenderType == RenderTypes.MicrosoftWord);
            bool isArchiveProfile = _currentProfile.RenderType == RenderTypes.ZipArchive;

            // Of the types named in this form, Email, Excel, Word, PowerPoint and CAD all count
            // here and show the Resolution row. For CadDrawing, for instance, all four negated
            // checks are true.
            bool isScanProfile = !isPdfProfile && !isImageProfile && !isCustomProfile && !isArchiveProfile;

            // Any body mode other than Ignore enables the Include Header row below.
            bool includeBodySelected = _includeBodyMapper[MainPropertyGrid[INCLUDE_BODY_PROPERTY_ID].Value] != PriraTor.Configuration.Models.IncludeBodyModes.Ignore;
            // True only when the page size text equals "Custom". Only then are the custom paper
            // height and width rows editable.
            bool pageSizeIsCustom = MainPropertyGrid[PAGE_SIZE_PROPERTY_ID].Value == CUSTOM_PROFILE;

            MainPropertyGrid[RESOLUTION_PROPERTY_ID].Visible = isScanProfile;

            MainPropertyGrid[PAGE_SIZE_PROPERTY_ID].Visible = isEmailProfile || isCadProfile;

            MainPropertyGrid[CUSTOM_PAPER_HEIGHT_PROPERTY_ID].Visible = isEmailProfile || isCadProfile;
            MainPropertyGrid[CUSTOM_PAPER_HEIGHT_PROPERTY_ID].Enabled = pageSizeIsCustom;

            MainPropertyGrid[CUSTOM_PAPER_WIDTH_PROPERTY_ID].Visible = isEmailProfile || isCadProfile;
            MainPropertyGrid[CUSTOM_PAPER_WIDTH_PROPERTY_ID].Enabled = pageSizeIsCustom;

            MainPropertyGrid[LANDSCAPE_PROPERTY_ID].Visible = isEmailProfile || isCadProfile;

            MainPropertyGrid[IMAGE_MIN_RESOLUTION_PROPERTY_ID].Visible = isImageProfile;
            MainPropertyGrid[IMAGE_MAX_RESOLUTION_PROPERTY_ID].Visible = isImageProfile;

            MainPropertyGrid[PDF_MIN_RESOLUTION_PROPERTY_ID].Visible = isPdfProfile;
            MainPropertyGrid[PDF_MAX_RESOLUTION_PROPERTY_ID].Visible = isPdfProfile;
            MainPropertyGrid[COLOUR_CONVERSION_PROPERTY_ID].Visible = isPdfProfile;

            // For other types, the ZIP summary row is both hidden and disabled.
            MainPropertyGrid[INCLUDE_ZIP_SUMMARY_ID].Visible = isArchiveProfile;
            MainPropertyGrid[INCLUDE_ZIP_SUMMARY_ID].Enabled = isArchiveProfile;

            MainPropertyGrid[INCLUDE_BODY_PROPERTY_ID].Visible = isEmailProfile;

            MainPropertyGrid[INCLUDE_HEADER_PROPERTY_ID].Visible = isEmailProfile;
            MainPropertyGrid[INCLUDE_HEADER_PROPERTY_ID].Enabled = includeBodySelected;

            MainPropertyGrid[SEPARATOR_TYPE_PROPERTY_ID].Visible = isEmailProfile || isArchiveProfile;

            MainPropertyGrid[INCLUDE_IMAGES_PROPERTY_ID].Visible = isEmailProfile || isArchiveProfile;
            MainPropertyGrid[IMAGE_ATTACHMENT_FILTER].Visible = isEmailProfile || isArchiveProfile;
            // Each attachment filter row follows its include checkbox: the filter is editable only
            // while the matching include box is ticked.
            MainPropertyGrid[IMAGE_ATTACHMENT_FILTER].Enabled = MainPropertyGrid[INCLUDE_IMAGES_PROPERTY_ID].Checked;

            MainPropertyGrid[INCLUDE_DOCUMENTS_PROPERTY_ID].Visible = isEmailProfile || isArchiveProfile;
            // Tracking-changes removal is shown only for the MicrosoftWord type, since
            // isOfficeDocumentProfile tests no other type.
            MainPropertyGrid[REMOVE_OFFICE_DOCUMENT_TRACKING_CHANGES].Visible = isOfficeDocumentProfile;
            MainPropertyGrid[DOCUMENT_ATTACHMENT_FILTER_ID].Visible = isEmailProfile || isArchiveProfile;
            MainPropertyGrid[DOCUMENT_ATTACHMENT_FILTER_ID].Enabled = MainPropertyGrid[INCLUDE_DOCUMENTS_PROPERTY_ID].Checked;

            MainPropertyGrid[DOCUMENT_ATTACHMENT_EXCLUSIONS_ID].Visible = isEmailProfile || isArchiveProfile;
            // Exclusions stay editable while either attachment checkbox is ticked. For example,
            // images off and documents on still enables the row.
            MainPropertyGrid[DOCUMENT_ATTACHMENT_EXCLUSIONS_ID].Enabled = MainPropertyGrid[INCLUDE_IMAGES_PROPERTY_ID].Checked || MainPropertyGrid[INCLUDE_DOCUMENTS_PROPERTY_ID].Checked;

            MainPropertyGrid[LAYOUT_NAME_PROPERTY_ID].Visible = isCadProfile;

            MainPropertyGrid[FILE_NAME_FILTER_PROPERTY_ID].Visible = isCustomProfile;
            MainPropertyGrid[RUN_COMMAND_PROPERTY_ID].Visible = isCustomProfile;

            MainPropertyGrid[OUTPUT_FILE_PATH_PROPERTY_ID].Visible = isCustomProfile;


        }

        /// <summary>
        /// Closes with OK only after a successful save. A validation or save failure leaves the
        /// dialog open with the user's edits still in the grid.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            if (SaveSettings())
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        /// <summary>
        /// This handler writes nothing. Any profile that was already saved while switching types
        /// keeps those changes after Cancel.
        /// </summary>
        private void cancelButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Yields names lazily, in the order the combo shows them. PDF and Image always come first,
        /// Email and the Office/CAD/ZIP group follow only for a non-Lite licence with the matching
        /// capture flag, and Custom comes last. For example, a Lite licence yields PDF, Image,
        /// Custom.
        /// </summary>
        private IEnumerable<string> GetLicensedRenderProfileNames()
        {
            // always Return PDF
            yield return PDF_PROFILE_NAME;

            // always return Image
            yield return IMAGE_PROFILE_NAME;

            // only add email profile if it is licensed
            if (!_appContext.License.IsLite && _appContext.License.LicensedForEmailCapture)
            {
                yield return EMAIL_PROFILE_NAME;
            }

            if (!_appContext.License.IsLite && _appContext.License.LicensedForOfficeCapture)
            {
                yield return MSEXCEL_PROFILE_NAME;
                yield return MSWORD_PROFILE_NAME;
                yield return MSPOWERPOINT_PROFILE_NAME;
                yield return CAD_DRAWING_PROFILE_NAME;
                yield return ZIP_ARCHIVE_PROFILE;
            }

            // always return Custom
            yield return CUSTOM_PROFILE;
        }

        /// <summary>
        /// Inverse of RenderTypeFromName. It throws for any type without a name here, and that
        /// exception would surface from the combo handler.
        /// </summary>
        private static string RenderTypeToName(RenderTypes render_type)
        {
            switch (render_type)
            {
                case RenderTypes.Pdf:
                    return PDF_PROFILE_NAME;
                case RenderTypes.Image:
                    return IMAGE_PROFILE_NAME;
                case RenderTypes.Email:
                    return EMAIL_PROFILE_NAME;
                case RenderTypes.MicrosoftExcel:
                    return MSEXCEL_PROFILE_NAME;
                case RenderTypes.MicrosoftWord:
                    return MSWORD_PROFILE_NAME;
                case RenderTypes.MicrosoftPowerPoint:
                    return MSPOWERPOINT_PROFILE_NAME;
                case RenderTypes.CadDrawing:
                    return CAD_DRAWING_PROFILE_NAME;
                case RenderTypes.Custom:
                    return CUSTOM_PROFILE;
                case RenderTypes.ZipArchive:
                    return ZIP_ARCHIVE_PROFILE;
                default:
                    throw new Exception("Unknown render type specified");
            }
        }

        /// <summary>
        /// Maps combo text back to a type using exact, case-sensitive matching. Any other text,
        /// including null or empty, reaches the default case and throws.
        /// </summary>
        private static RenderTypes RenderTypeFromName(string render_type)
        {
            switch (render_type)
            {
                case PDF_PROFILE_NAME:
                    return RenderTypes.Pdf;
                case IMAGE_PROFILE_NAME:
                    return RenderTypes.Image;
                case EMAIL_PROFILE_NAME:
                    return RenderTypes.Email;
                case MSEXCEL_PROFILE_NAME:
                    return RenderTypes.MicrosoftExcel;
                case MSWORD_PROFILE_NAME:
                    return RenderTypes.MicrosoftWord;
                case MSPOWERPOINT_PROFILE_NAME:
                    return RenderTypes.MicrosoftPowerPoint;
                case CAD_DRAWING_PROFILE_NAME:
                    return RenderTypes.CadDrawing;
                case CUSTOM_PROFILE:
                    return RenderTypes.Custom;
                case ZIP_ARCHIVE_PROFILE:
                    return RenderTypes.ZipArchive;
                default:
                    throw new Exception("Unknown render type specified");
            }
        }

        /// <summary>
        /// Only PDF and Image have checks. Every other render type passes with result left true.
        /// </summary>
        private bool ValidateSettings()
        {
            bool result = true;

            switch (_currentProfile.RenderType)
            {
                case RenderTypes.Pdf:
                    result = ValidatePdfSettings();
                    break;
                case RenderTypes.Image:
                    result = ValidateImageSettings();
                    break;

            }

            return result;
        }
       
        /// <summary>
        /// Unparseable or empty resolutions count as 0 here, so a max of 0 skips the check. For
        /// example, min 300 with max 200 warns and returns false, while min 300 with max 0 or max
        /// 300 passes.
        /// </summary>
        private bool ValidateImageSettings()
        {
            int resolution_min = ToInt32(MainPropertyGrid[IMAGE_MIN_RESOLUTION_PROPERTY_ID].Value, 0);
            int resolution_max = ToInt32(MainPropertyGrid[IMAGE_MAX_RESOLUTION_PROPERTY_ID].Value, 0);

            if (resolution_max > 0 && resolution_max < resolution_min)
            {
                LoggingNotification.LogWarningAndShowUser($"Resolution Max must be greater than or equal to the Min of {resolution_min}",
                    "Invalid Resolution");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Applies the same rule as ValidateImageSettings to the PDF import resolution rows.
        /// </summary>
        private bool ValidatePdfSettings()
        {
            int resolution_min = ToInt32(MainPropertyGrid[PDF_MIN_RESOLUTION_PROPERTY_ID].Value, 0);
            int resolution_max = ToInt32(MainPropertyGrid[PDF_MAX_RESOLUTION_PROPERTY_ID].Value, 0);

            if (resolution_max > 0 && resolution_max < resolution_min)
            {
                LoggingNotification.LogWarningAndShowUser($"Resolution Max must be greater than or equal to the Min of {resolution_min}",
                    "Invalid Resolution");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Saves the current profile before switching, so edits are kept per type. For example,
        /// moving from PDF to Email writes the PDF rows into the PDF profile, then fetches the
        /// Email profile from _renderProfiles.
        /// </summary>
        private void renderProfileComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_isInitialising || _isLoading)
            {
                return;
            }
            
            // This check makes the handler do nothing when the combo text already names the
            // current profile. That is the case when the else branch resets the text and the event
            // fires again.
            if (RenderTypeToName(_currentProfile.RenderType) != RenderProfileComboBox.Text)
            {
                // save the current profile details
                if (SaveProfileSettings(_currentProfile))
                {
                    // load up the settings of the selected profile
                    RenderTypes renderType = RenderTypeFromName(RenderProfileComboBox.Text);
                    _currentProfile = _renderProfiles.ItemByType(renderType, true, _logger);
                   
                    LoadProfileSettings(_currentProfile);
                }
                else
                {
                    // restore the render profile combobox selection
                    RenderProfileComboBox.Text = RenderTypeToName(_currentProfile.RenderType);
                }
            }
        }
        #endregion

        #region Designer Code

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer components only when called through Dispose, not from a
            // finalizer, before the base form cleans up.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RenderProfile_Form));
            MainPropertyGrid = new PriraTor.Desktop.UI.WinForms.Controls.PropertyGrid();
            MainTableLayoutPanel = new TableLayoutPanel();
            ButtonTableLayoutPanel = new TableLayoutPanel();
            OKButton = new Button();
            CancelButton = new Button();
            tableLayoutPanel1 = new TableLayoutPanel();
            RenderProfileLabel = new Label();
            RenderProfileComboBox = new ComboBox();
            MainTableLayoutPanel.SuspendLayout();
            ButtonTableLayoutPanel.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // MainPropertyGrid
            // 
            MainPropertyGrid.AutoAddMissingCategories = false;
            MainPropertyGrid.Dock = DockStyle.Fill;
            MainPropertyGrid.GridLinesColour = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(239)))), ((int)(((byte)(226)))));
            MainPropertyGrid.GridToTooltipRatio = new decimal(new int[] { 8, 0, 0, 65536 });
            MainPropertyGrid.HeaderBackColour = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(239)))), ((int)(((byte)(226)))));
            MainPropertyGrid.HeaderForeColour = System.Drawing.Color.FromArgb(((int)(((byte)(113)))), ((int)(((byte)(111)))), ((int)(((byte)(100)))));
            MainPropertyGrid.Location = new System.Drawing.Point(6, 39);
            MainPropertyGrid.Name = "Main_PropertyGrid";
            MainPropertyGrid.ShowTooltipPopup = false;
            MainPropertyGrid.Size = new System.Drawing.Size(371, 342);
            MainPropertyGrid.TabIndex = 0;
            MainPropertyGrid.PropertyChanged += mainPropertyGrid_PropertyChanged;
            // 
            // MainTableLayoutPanel
            // 
            MainTableLayoutPanel.ColumnCount = 1;
            MainTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            MainTableLayoutPanel.Controls.Add(ButtonTableLayoutPanel, 0, 2);
            MainTableLayoutPanel.Controls.Add(tableLayoutPanel1, 0, 0);
            MainTableLayoutPanel.Controls.Add(MainPropertyGrid, 0, 1);
            MainTableLayoutPanel.Dock = DockStyle.Fill;
            MainTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            MainTableLayoutPanel.Name = "Main_TableLayoutPanel";
            MainTableLayoutPanel.Padding = new Padding(3);
            MainTableLayoutPanel.RowCount = 3;
            MainTableLayoutPanel.RowStyles.Add(new RowStyle());
            MainTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            MainTableLayoutPanel.RowStyles.Add(new RowStyle());
            MainTableLayoutPanel.Size = new System.Drawing.Size(383, 434);
            MainTableLayoutPanel.TabIndex = 1;
            // 
            // ButtonTableLayoutPanel
            // 
            ButtonTableLayoutPanel.Anchor = AnchorStyles.Right;
            ButtonTableLayoutPanel.AutoSize = true;
            ButtonTableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ButtonTableLayoutPanel.ColumnCount = 2;
            ButtonTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            ButtonTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            ButtonTableLayoutPanel.Controls.Add(OKButton, 0, 0);
            ButtonTableLayoutPanel.Controls.Add(CancelButton, 1, 0);
            ButtonTableLayoutPanel.Location = new System.Drawing.Point(185, 387);
            ButtonTableLayoutPanel.Name = "Button_TableLayoutPanel";
            ButtonTableLayoutPanel.RowCount = 1;
            ButtonTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            ButtonTableLayoutPanel.Size = new System.Drawing.Size(192, 41);
            ButtonTableLayoutPanel.TabIndex = 5;
            // 
            // OKButton
            // 
            OKButton.Anchor = AnchorStyles.None;
            OKButton.AutoSize = true;
            OKButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            OKButton.Location = new System.Drawing.Point(3, 3);
            OKButton.MinimumSize = new System.Drawing.Size(90, 35);
            OKButton.Name = "OK_Button";
            OKButton.Size = new System.Drawing.Size(90, 35);
            OKButton.TabIndex = 1;
            OKButton.Text = "&OK";
            OKButton.UseVisualStyleBackColor = true;
            OKButton.Click += okButton_Click;
            // 
            // CancelButton
            // 
            CancelButton.Anchor = AnchorStyles.None;
            CancelButton.AutoSize = true;
            CancelButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            CancelButton.Location = new System.Drawing.Point(99, 3);
            CancelButton.MinimumSize = new System.Drawing.Size(90, 35);
            CancelButton.Name = "Cancel_Button";
            CancelButton.Size = new System.Drawing.Size(90, 35);
            CancelButton.TabIndex = 2;
            CancelButton.Text = "&Cancel";
            CancelButton.UseVisualStyleBackColor = true;
            CancelButton.Click += cancelButton_Click;
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            tableLayoutPanel1.AutoSize = true;
            tableLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tableLayoutPanel1.ColumnCount = 2;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Controls.Add(RenderProfileLabel, 0, 0);
            tableLayoutPanel1.Controls.Add(RenderProfileComboBox, 1, 0);
            tableLayoutPanel1.Location = new System.Drawing.Point(6, 6);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 1;
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.Size = new System.Drawing.Size(371, 27);
            tableLayoutPanel1.TabIndex = 6;
            // 
            // RenderProfileLabel
            // 
            RenderProfileLabel.Anchor = AnchorStyles.Left;
            RenderProfileLabel.AutoSize = true;
            RenderProfileLabel.Location = new System.Drawing.Point(3, 7);
            RenderProfileLabel.Name = "RenderProfile_Label";
            RenderProfileLabel.Size = new System.Drawing.Size(74, 13);
            RenderProfileLabel.TabIndex = 3;
            RenderProfileLabel.Text = "Render Profile";
            // 
            // RenderProfileComboBox
            // 
            RenderProfileComboBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            RenderProfileComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            RenderProfileComboBox.FormattingEnabled = true;
            RenderProfileComboBox.Location = new System.Drawing.Point(83, 3);
            RenderProfileComboBox.MaximumSize = new System.Drawing.Size(250, 0);
            RenderProfileComboBox.Name = "RenderProfile_ComboBox";
            RenderProfileComboBox.Size = new System.Drawing.Size(250, 21);
            RenderProfileComboBox.TabIndex = 4;
            RenderProfileComboBox.SelectedIndexChanged += renderProfileComboBox_SelectedIndexChanged;
            // 
            // RenderProfile_Form
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(383, 434);
            Controls.Add(MainTableLayoutPanel);
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            MinimizeBox = false;
            Name = "RenderProfile_Form";
            Text = "PriraTor - Render Profiles";
            MainTableLayoutPanel.ResumeLayout(false);
            MainTableLayoutPanel.PerformLayout();
            ButtonTableLayoutPanel.ResumeLayout(false);
            ButtonTableLayoutPanel.PerformLayout();
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// InitializeComponent creates these controls and wires MainPropertyGrid.PropertyChanged,
        /// both buttons' Click and RenderProfileComboBox.SelectedIndexChanged to the handlers
        /// above.
        /// </summary>
        private PriraTor.Desktop.UI.WinForms.Controls.PropertyGrid MainPropertyGrid;
        private TableLayoutPanel MainTableLayoutPanel;
        private TableLayoutPanel ButtonTableLayoutPanel;
        private Button OKButton;
        private Button CancelButton;
        private TableLayoutPanel tableLayoutPanel1;
        private Label RenderProfileLabel;
        /// <summary>
        /// The combo uses the DropDownList style, so the user can only pick from the names filled
        /// in SetupForm, which RenderTypeFromName can map.
        /// </summary>
        private ComboBox RenderProfileComboBox;
        #endregion

        #endregion
    }
}
