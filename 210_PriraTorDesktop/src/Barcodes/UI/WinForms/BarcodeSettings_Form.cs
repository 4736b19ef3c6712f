/*
 * Edits one barcode's recognition settings (types, search location, length and checksum limits,
 * extraction masks and exception routing) for a job, a route or a point, in a modal dialog whose
 * layout and storage target depend on a ShowReasons value. ShowDialog stores the reason, the
 * target objects, the barcode number and a placeholder replacer in fields. SetupForm then binds
 * the location list and dispatches to one Load method, which copies the target's properties into
 * the controls and hides or disables what that mode doesn't use. On OK, blank numeric boxes get
 * defaults and the column masks and exceptions folder are checked; SaveSettings then dispatches on
 * the same reason to a Save method that reads the controls through the CurrentBarcodeSettings
 * snapshot and writes them back. Each LoadFrom and SaveTo method catches its own exceptions, logs
 * them and returns false; the route, point and batch-header saves also persist the application
 * settings.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Recognition.Barcode;
using PriraTor.Core.Settings;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.Settings.Models.Extensions;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Drawing;
using PriraTor.Placeholders;
using PriraTor.Settings.Models;
using PriraTor.Windows.Native;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using HorizontalAlignment = System.Windows.Forms.HorizontalAlignment;

namespace PriraTor.Desktop.Barcodes.UI.WinForms
{
    /// <summary>
    /// Form to capture and validate all document barcode settings
    /// </summary>
    /// <remarks>
    /// Use ShowDialog() from the calling form to show it
    /// </remarks>
    internal partial class BarcodeSettings_Form : FenveTia
    {
        #region Constructor

        /// <summary>
        /// Builds the controls and fills the page-size list. The fill must follow
        /// InitializeComponent because the combo box only exists after it. Everything that depends
        /// on the mode waits for ShowDialog, since the job, route or point being edited isn't known
        /// at construction.
        /// </summary>
        public BarcodeSettings_Form(
            Core.Common.AppContext app_context,
            Microsoft.Extensions.Logging.ILogger logger) : base(app_context, logger)
        {
            // Creates every control and wires the event handlers declared below, so any code that
            // touches a control has to run after this call.
            InitializeComponent();

            // Inserts a blank at the beginning
            FormUtil.FillComboBox(SkipPagesLargerThan_ComboBox, ApplicationConstants.OCR_PAGE_SIZE_OPTIONS, true, false);
        }

        #endregion Constructor

        #region Fields

        /// <summary>
        /// Chooses both the Load method SetupForm runs and the Save method SaveSettings runs. None,
        /// the initial value, matches no real case in either switch: SetupForm logs an error for it
        /// and SaveSettings returns false, which keeps the dialog open.
        /// </summary>
        private BarcodeSettings_Form.ShowReasons _showingForReason = BarcodeSettings_Form.ShowReasons.None;
        /// <summary>
        /// Target for Routing and RoutingSeparators. Only the object matching _showingForReason is
        /// read; if that one is null the load or save throws, logs and reports false.
        /// </summary>
        private RouteConfiguration _currentRoute;
        /// <summary>
        /// Target for Scan and ScanBatchHeader; whether its Barcode, Barcode2 or BatchHeader
        /// property group is used depends on the reason and on _barcodeNumber.
        /// </summary>
        private JobConfiguration _currentJob;
        /// <summary>
        /// Target for RegoIDPoints; only identification values and the first column mask are read
        /// from it and written back.
        /// </summary>
        private KfiPointConfiguration _currentPoint;
        /// <summary>
        /// In Scan mode, selects the job's first or second barcode. LoadFromJob fills controls only
        /// for 1 or 2, while SaveToJob writes the Barcode2 properties for any value other than 1.
        /// Only barcode 1 keeps the Exceptions tab, the page-size limit and the macro PDF type
        /// choices.
        /// </summary>
        private int _barcodeNumber;
        /// <summary>
        /// Expands placeholders in the exceptions folder text before it is browsed to or checked
        /// for existence; the value saved is the box's own text, not the expanded path.
        /// </summary>
        private PlaceholderReplacer _placeholderReplacer;

        /// <summary>
        /// Selected barcode types as flags. BarcodeTypes_TextBox is read-only and only shows their
        /// names, so this field rather than a control is the source for CurrentBarcodeSettings, and
        /// the type dialog edits it by reference.
        /// </summary>
        private BarcodeTypeFlags _barcodeTypes;

        #endregion Fields

        #region Structs

        /// <summary>
        /// Snapshot of the control values in one place, built fresh by CurrentBarcodeSettings so
        /// the Save methods copy fields instead of reading controls one by one. Being a value type,
        /// a Save method can change its local copy, as the modulo check does, without touching the
        /// property.
        /// </summary>
        private struct BarcodeSettings_Struct
        {
            public BarcodeTypeFlags BarcodeTypes;
            /// <summary>
            /// Taken from Location_ComboBox.SelectedValue, which holds an enum value because
            /// SetupForm binds ValueMember to the items' Value.
            /// </summary>
            public BarcodeSearchLocations barcode_location;
            public string starts_with;
            /// <summary>
            /// Minimum and maximum lengths are parsed from their boxes; their tooltips give 0 as
            /// ignore, and OK fills blank boxes with 0.
            /// </summary>
            public int min_length;
            public int max_length;
            /// <summary>
            /// From the up/down control, so the designer's range of 1 to 10 bounds it.
            /// </summary>
            public int scan_distance;
            /// <summary>
            /// Kept as text so an empty value can be saved; each Save method accepts 1 to 36 here
            /// and clears anything outside that range before storing.
            /// </summary>
            public string modulo_value;
            public string weighting_mask;
            /// <summary>
            /// Fixed page count; the form-level tooltip lists -2, -1, 0 and positive meanings, and
            /// a value of exactly 1 is what enables routing only exception documents.
            /// </summary>
            public int fixed_page_count;
            /// <summary>
            /// Only SaveToJobBatchHeader stores this flag.
            /// </summary>
            public bool restart_batch_document;

            /// <summary>
            /// First column mask and its start and end columns; the OK handler accepts 1 to 255 for
            /// each when the mask is on.
            /// </summary>
            public bool column_mask_1;
            public int mask_start_column;
            public int mask_end_column;
            public bool filename_value_1;
            public bool subfolder_name_1;

            /// <summary>
            /// Second column mask fields; stored for job barcodes and the batch header, ignored by
            /// the route and point saves.
            /// </summary>
            public bool column_mask_2;
            public int mask_start_column_2;
            public int mask_end_column_2;
            public bool filename_value_2;
            public bool subfolder_name_2;

            /// <summary>
            /// Exception settings are stored in full only for job barcode 1; routes keep the
            /// folder, its on/off flag and the email settings.
            /// </summary>
            public bool route_to_folder;
            public string route_folder;
            /// <summary>
            /// These four routing booleans are folded into one BarcodeExceptionFlags value by
            /// CompactBarcodeExceptionFlags.
            /// </summary>
            public bool RouteImportFolderExceptions;
            public bool RouteImportFileExceptions;
            public bool RouteScanExceptions;
            public bool RouteExceptionDocuments;

            /// <summary>
            /// Display and email settings; routes keep only the email pair.
            /// </summary>
            public bool display_messages;
            public bool email_messages;
            public string email_addresses;

            /// <summary>
            /// Stored only for job barcode 1.
            /// </summary>
            public bool warn_if_missing;
            public bool IgnoreMissingCode39StartStop;
        }

        #endregion Structs

        #region Structures

        /// <summary>
        /// Which object and which property group the dialog edits. SetupForm and SaveSettings both
        /// switch on it, so a new member needs a case in each or it will fail to load and save.
        /// </summary>
        internal enum ShowReasons
        {
            /// <summary>
            /// Default; neither switch handles it.
            /// </summary>
            None,
            /// <summary>
            /// Job barcode 1 or 2, chosen by _barcodeNumber.
            /// </summary>
            Scan,
            /// <summary>
            /// The job's batch-header barcode, the only mode that shows restarts and next batch ID.
            /// </summary>
            ScanBatchHeader,
            /// <summary>
            /// Route barcode with the Exceptions tab removed and the second extraction value
            /// disabled.
            /// </summary>
            Routing,
            /// <summary>
            /// Point barcode: identification and the first column mask only.
            /// </summary>
            RegoIDPoints,
            /// <summary>
            /// Route barcode with the Extraction tab removed instead of the Exceptions tab.
            /// </summary>
            RoutingSeparators
        }

        #endregion Structures

        #region Properties

        /// <summary>
        /// Reads every control on each access, so the Save methods take it once and reuse the copy.
        /// The int.Parse calls throw FormatException on blank or non-digit text; OK_Button_Click
        /// fills blank numeric boxes first, and any remaining throw is caught by the calling Save
        /// method, which then returns false. Hidden and disabled controls are read too, so each
        /// load puts parseable text in boxes its mode doesn't show or leaves them blank for the OK
        /// defaults.
        /// </summary>
        private BarcodeSettings_Form.BarcodeSettings_Struct CurrentBarcodeSettings
        {
            get
            {
                // A new struct starts with zero and null fields; every field is assigned below.
                BarcodeSettings_Form.BarcodeSettings_Struct current_barcode = new BarcodeSettings_Form.BarcodeSettings_Struct();
                current_barcode.BarcodeTypes = _barcodeTypes;
                // Unboxes the bound enum value; with no item selected SelectedValue is null and
                // this cast throws.
                current_barcode.barcode_location = (BarcodeSearchLocations)Location_ComboBox.SelectedValue;
                current_barcode.starts_with = IdentificationStartsWith_TextBox.Text;
                current_barcode.min_length = int.Parse(IdentificationMinLength_TextBox.Text);
                current_barcode.max_length = int.Parse(IdentificationMaxLength_TextBox.Text);
                current_barcode.IgnoreMissingCode39StartStop = IgnoreMissingCode39StartStop_CheckBox.Checked;
                // NumericUpDown.Value is a decimal; the designer sets no decimal places, so the
                // cast loses nothing.
                current_barcode.scan_distance = (int)ScanDistance_UpDown.Value;
                current_barcode.modulo_value = IdentificationModulo_TextBox.Text;
                current_barcode.weighting_mask = IdentificationWeighting_TextBox.Text;
                // Boxes that LoadFromPoint never fills still parse here because OK_Button_Click
                // writes defaults into blank ones.
                current_barcode.fixed_page_count = int.Parse(IdentificationFixedPageCount_TextBox.Text);
                current_barcode.restart_batch_document = IdentificationRestarts_Checkbox.Checked;

                current_barcode.column_mask_1 = ExtractionColumnMask1_CheckBox.Checked;
                current_barcode.mask_start_column = int.Parse(ExtractionColumnMaskStart1_TextBox.Text);
                current_barcode.subfolder_name_1 = ExtractionSubFolderName1_CheckBox.Checked;
                current_barcode.column_mask_2 = ExtractionColumnMask2_CheckBox.Checked;
                current_barcode.mask_start_column_2 = int.Parse(ExtractionColumnMaskStart2_TextBox.Text);
                current_barcode.mask_end_column = int.Parse(ExtractionColumnMaskEnd1_TextBox.Text);
                current_barcode.filename_value_1 = ExtractionFilenameValue1_CheckBox.Checked;
                current_barcode.mask_end_column_2 = int.Parse(ExtractionColumnMaskEnd2_TextBox.Text);
                current_barcode.filename_value_2 = ExtractionFilenameValue2_CheckBox.Checked;
                current_barcode.subfolder_name_2 = ExtractionSubFolderName2_CheckBox.Checked;

                // Read in every mode, but only SaveToJob for barcode 1 and SaveToRoute store any
                // of the exception fields.
                current_barcode.route_to_folder = ExceptionsRouteExceptionsFolder_CheckBox.Checked;
                current_barcode.route_folder = ExceptionsRouteExceptionsFolder_TextBox.Text;
                current_barcode.RouteImportFolderExceptions = RouteImportFolderExceptions_CheckBox.Checked;
                current_barcode.RouteImportFileExceptions = RouteImportFileExceptions_CheckBox.Checked;
                current_barcode.RouteScanExceptions = RouteScanExceptions_CheckBox.Checked;
                current_barcode.RouteExceptionDocuments = RouteExceptionDocuments_CheckBox.Checked;
                current_barcode.display_messages = ExceptionsDisplayMessages_CheckBox.Checked;
                current_barcode.email_messages = ExceptionsEmailMessages_CheckBox.Checked;
                current_barcode.email_addresses = ExceptionsEmailAddress_TextBox.Text;
                current_barcode.warn_if_missing = ExceptionsWarnIfMissingFromStart_CheckBox.Checked;
                return current_barcode;
            }
        }

        #endregion Properties

        #region 'Public' Functions

        /// <summary>
        /// Used to show the Identification, Extraction and Exceptions values from the Job Settings
        /// </summary>
        private bool LoadForScan()
        {
            // try and load the values
            if (LoadFromJob())
            {
                // Only barcode 1 has stored exception settings, so barcode 2 loses the Exceptions
                // tab and the four routing boxes; LoadFromJob has already reset those controls for
                // it.
                if (_barcodeNumber != 1)
                {
                    this.RouteImportFolderExceptions_CheckBox.Visible = false;
                    this.RouteImportFileExceptions_CheckBox.Visible = false;
                    this.RouteScanExceptions_CheckBox.Visible = false;
                    this.RouteExceptionDocuments_CheckBox.Visible = false;
                    this.BarcodeSettings_TabControl.TabPages.Remove(this.Exceptions_Tab);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Copies the job's barcode 1 or barcode 2 properties into the controls. Any exception,
        /// including the explicit one for a null job and the one the up/down control throws when a
        /// stored scan distance is outside 1 to 10, is logged and turned into false.
        /// </summary>
        private bool LoadFromJob()
        {
            try
            {
                // Window title is built from the application name.
                this.Text = ApplicationInstance.ApplicationInfo.ApplicationName + " - Document Barcode Settings";
                // The form-level tooltip carries the fixed page count legend.
                this.Form_ToolTip.SetToolTip(this, "Barcode Fixed Page Count (-2 = sequential barcodes, -1 any barcode = new document, 0 = disabled, > 0 is the number of pages expected per barcoded document)");

                // Thrown rather than returned so the single catch below logs it like any other
                // load failure.
                if (_currentJob == null)
                {
                    throw new NullReferenceException($"{nameof(_currentJob)}");
                }

                if (_barcodeNumber == 1)
                {
                    // The flags are copied into the field first so UpdateBarcodeTypesTextBox shows
                    // them.
                    this._barcodeTypes = this._currentJob.BarcodeTypes;
                    UpdateBarcodeTypesTextBox();

                    // Relies on the DataSource SetupForm binds before calling any load.
                    this.Location_ComboBox.SelectedValue = this._currentJob.BarcodeLocation;
                    this.IdentificationStartsWith_TextBox.Text = this._currentJob.BarcodeStartsWith;
                    this.IdentificationMinLength_TextBox.Text = this._currentJob.BarcodeMinimumLength.ToString();
                    this.IdentificationMaxLength_TextBox.Text = this._currentJob.BarcodeMaximumLength.ToString();
                    this.IgnoreMissingCode39StartStop_CheckBox.Checked = this._currentJob.BarcodeIgnoreMissingCode39StartStop;
                    this.ScanDistance_UpDown.Value = _currentJob.BarcodeScanDistance;
                    this.IdentificationModulo_TextBox.Text = this._currentJob.BarcodeModuloValue;
                    this.IdentificationWeighting_TextBox.Text = this._currentJob.BarcodeModuloWeightingMask;
                    this.IdentificationFixedPageCount_TextBox.Text = this._currentJob.BarcodeFixedPageCount.ToString();
                    // Restarts and next batch ID belong to the batch header, so they are hidden
                    // for document barcodes.
                    this.IdentificationRestarts_Checkbox.Visible = false;
                    this.IdentificationNextBatchID_Label.Visible = false;
                    this.IdentificationNextBatchID_TextBox.Visible = false;
                    this.AutoRepairImage_CheckBox.Checked = this._currentJob.UseBarcodeAutoRepairImage;

                    this.ExtractionColumnMask1_CheckBox.Checked = this._currentJob.UseBarcodeMask;
                    this.ExtractionColumnMaskStart1_TextBox.Text = this._currentJob.BarcodeMaskStartingColumn.ToString();
                    this.ExtractionColumnMaskEnd1_TextBox.Text = this._currentJob.BarcodeMaskEndingColumn.ToString();
                    // Setting Checked raises the exclusivity handlers, so a stored combination
                    // that breaks their rules is adjusted during load with later assignments
                    // winning; for example, both filename flags stored true leaves only value 2
                    // ticked, because assigning value 2 unticks value 1.
                    this.ExtractionFilenameValue1_CheckBox.Checked = this._currentJob.UseBarcodeAsFileName;
                    this.ExtractionSubFolderName1_CheckBox.Checked = this._currentJob.UseBarcodeAsSubDirectoryName;

                    this.ExtractionColumnMask2_CheckBox.Checked = this._currentJob.UseBarcodeMask2;
                    this.ExtractionColumnMaskStart2_TextBox.Text = this._currentJob.BarcodeMaskStartingColumn2.ToString();
                    this.ExtractionColumnMaskEnd2_TextBox.Text = this._currentJob.BarcodeMaskEndingColumn2.ToString();
                    this.ExtractionFilenameValue2_CheckBox.Checked = this._currentJob.UseBarcodeAsFileName2;
                    this.ExtractionSubFolderName2_CheckBox.Checked = this._currentJob.UseBarcodeAsSubDirectoryName2;

                    this.ExceptionsRouteExceptionsFolder_CheckBox.Checked = this._currentJob.BarcodeRouteExceptions;
                    // Shown through the job's expanding getter; SaveToJob stores it back through
                    // the matching contracting setter, so the two must change together.
                    this.ExceptionsRouteExceptionsFolder_TextBox.Text = this._currentJob.GetBarcodeRouteExceptionsDirectoryExpandingDefault(_appContext);
                    // Each box is ticked when its bit is set: a stored value of
                    // RouteImportFolderExceptions combined with RouteScanExceptions ticks the
                    // first and third of these four boxes and leaves the other two clear.
                    this.RouteImportFolderExceptions_CheckBox.Checked = (this._currentJob.BarcodeRouteExceptionFlags & BarcodeExceptionFlags.RouteImportFolderExceptions) == BarcodeExceptionFlags.RouteImportFolderExceptions;
                    this.RouteImportFileExceptions_CheckBox.Checked = (this._currentJob.BarcodeRouteExceptionFlags & BarcodeExceptionFlags.RouteImportFileExceptions) == BarcodeExceptionFlags.RouteImportFileExceptions;
                    this.RouteScanExceptions_CheckBox.Checked = (this._currentJob.BarcodeRouteExceptionFlags & BarcodeExceptionFlags.RouteScanExceptions) == BarcodeExceptionFlags.RouteScanExceptions;
                    this.RouteExceptionDocuments_CheckBox.Checked = (this._currentJob.BarcodeRouteExceptionFlags & BarcodeExceptionFlags.RouteExceptionDocuments) == BarcodeExceptionFlags.RouteExceptionDocuments;
                    this.ExceptionsDisplayMessages_CheckBox.Checked = this._currentJob.BarcodeDisplayExceptionMessages;
                    this.ExceptionsEmailMessages_CheckBox.Checked = this._currentJob.BarcodeEmailExceptionMessages;
                    this.ExceptionsEmailAddress_TextBox.Text = this._currentJob.BarcodeEmailExceptionAddresses;
                    this.ExceptionsWarnIfMissingFromStart_CheckBox.Checked = this._currentJob.WarnIfBarcodeIsMissingFromBatchStart;
                }
                else if (_barcodeNumber == 2)
                {
                    // Barcode 2 reads the parallel Barcode2 property group into the same controls.
                    this._barcodeTypes = this._currentJob.Barcode2Types;
                    UpdateBarcodeTypesTextBox();

                    this.Location_ComboBox.SelectedValue = this._currentJob.Barcode2Location;
                    this.IdentificationStartsWith_TextBox.Text = this._currentJob.Barcode2StartsWith;
                    this.IdentificationMinLength_TextBox.Text = this._currentJob.Barcode2MinimumLength.ToString();
                    this.IdentificationMaxLength_TextBox.Text = this._currentJob.Barcode2MaximumLength.ToString();
                    this.IgnoreMissingCode39StartStop_CheckBox.Checked = this._currentJob.Barcode2IgnoreMissingCode39StartStop;
                    this.ScanDistance_UpDown.Value = this._currentJob.Barcode2ScanDistance;
                    this.IdentificationModulo_TextBox.Text = this._currentJob.Barcode2ModuloValue;
                    this.IdentificationWeighting_TextBox.Text = this._currentJob.Barcode2ModuloWeightingMask;
                    this.IdentificationFixedPageCount_TextBox.Text = this._currentJob.Barcode2FixedPageCount.ToString();
                    this.IdentificationRestarts_Checkbox.Visible = false;
                    this.IdentificationNextBatchID_Label.Visible = false;
                    this.IdentificationNextBatchID_TextBox.Visible = false;
                    this.AutoRepairImage_CheckBox.Checked = this._currentJob.UseBarcode2AutoRepairImage;

                    this.ExtractionColumnMask1_CheckBox.Checked = this._currentJob.UseBarcode2Mask;
                    this.ExtractionColumnMaskStart1_TextBox.Text = this._currentJob.Barcode2MaskStartingColumn.ToString();
                    this.ExtractionColumnMaskEnd1_TextBox.Text = this._currentJob.Barcode2MaskEndingColumn.ToString();
                    this.ExtractionFilenameValue1_CheckBox.Checked = this._currentJob.UseBarcode2AsFileName;
                    this.ExtractionSubFolderName1_CheckBox.Checked = this._currentJob.UseBarcode2AsSubDirectoryName;

                    this.ExtractionColumnMask2_CheckBox.Checked = this._currentJob.UseBarcode2Mask2;
                    this.ExtractionColumnMaskStart2_TextBox.Text = this._currentJob.Barcode2MaskStartingColumn2.ToString();
                    this.ExtractionColumnMaskEnd2_TextBox.Text = this._currentJob.Barcode2MaskEndingColumn2.ToString();
                    this.ExtractionFilenameValue2_CheckBox.Checked = this._currentJob.UseBarcode2AsFileName2;
                    this.ExtractionSubFolderName2_CheckBox.Checked = this._currentJob.UseBarcode2AsSubDirectoryName2;

                    // Barcode 2 has no stored exception settings, so these controls are reset
                    // rather than left holding whatever they showed before.
                    this.ExceptionsRouteExceptionsFolder_CheckBox.Checked = false;
                    this.ExceptionsRouteExceptionsFolder_TextBox.Text = string.Empty;
                    this.RouteImportFolderExceptions_CheckBox.Checked = false;
                    this.RouteImportFileExceptions_CheckBox.Checked = false;
                    this.RouteScanExceptions_CheckBox.Checked = false;
                    this.RouteExceptionDocuments_CheckBox.Checked = false;
                    this.ExceptionsDisplayMessages_CheckBox.Checked = false;
                    this.ExceptionsEmailMessages_CheckBox.Checked = false;
                    this.ExceptionsEmailAddress_TextBox.Text = string.Empty;
                    this.ExceptionsWarnIfMissingFromStart_CheckBox.Checked = false;
                }

                // The page-size limit is a job property, not a barcode property, so it is shown
                // only with barcode 1; it is still selected for barcode 2 so SaveToJob writes the
                // same value back.
                SkipPagesLargerThan_Label.Visible = _barcodeNumber == 1;
                SkipPagesLargerThan_ComboBox.Visible = _barcodeNumber == 1;
                // Selects by the display text NameFromPaperSize returns, so that text and the
                // combo's items have to agree for a size to appear selected.
                FormUtil.SafeComboBoxTextSelect(SkipPagesLargerThan_ComboBox, NameFromPaperSize(_currentJob.BcrMaxPageSize), 0);
                // Show the Identification tab first
                this.BarcodeSettings_TabControl.SelectedTab = this.BarcodeSettings_TabControl.TabPages[0];
                return true;
            }
            catch (Exception ex)
            {
                // Goes to the log only; the user sees nothing from this method.
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        /// <summary>
        /// Shows the selected type names joined with a comma and a space, and repeats the list as
        /// the box's tooltip so a list longer than the box stays readable.
        /// </summary>
        private void UpdateBarcodeTypesTextBox()
        {
            this.BarcodeTypes_TextBox.Text = string.Join(", ", BarcodeRecognition.BarcodeNamesFromTypes(_barcodeTypes, _logger));
            this.Form_ToolTip.SetToolTip(BarcodeTypes_TextBox, this.BarcodeTypes_TextBox.Text);
        }

        /// <summary>
        /// Saves all barcode settings ready for the calling object to read.
        /// </summary>
        private bool SaveSettings()
        {
            // Dispatches on the same reason SetupForm used, so values return to the object they
            // came from. Routing and RoutingSeparators share SaveToRoute; None or an unknown value
            // returns false, which keeps the dialog open.
            switch (this._showingForReason)
            {
                case ShowReasons.Scan:
                    return SaveToJob();

                case ShowReasons.ScanBatchHeader:
                    return SaveToJobBatchHeader();

                case ShowReasons.RegoIDPoints:
                    return SaveToPoint();

                case ShowReasons.Routing:
                case ShowReasons.RoutingSeparators:
                    return SaveToRoute();
            }

            return false;
        }

        /// <summary>
        /// Writes the snapshot into the job's barcode 1 or barcode 2 properties. Unlike the
        /// batch-header, route and point saves, this one doesn't call SerialiseAndSaveAppSettings;
        /// the changes stay on the job object that was passed to ShowDialog.
        /// </summary>
        private bool SaveToJob()
        {
            try
            {
                // The snapshot is taken before the null check, so a parse failure and a missing
                // job both end in the same catch and the same false result.
                BarcodeSettings_Form.BarcodeSettings_Struct current_barcode = this.CurrentBarcodeSettings;
                if (_currentJob == null)
                {
                    throw new NullReferenceException($"{nameof(_currentJob)}");
                }

                if (_barcodeNumber == 1)
                {
                    this._currentJob.BarcodeTypes = current_barcode.BarcodeTypes;
                    this._currentJob.BarcodeLocation = current_barcode.barcode_location;
                    this._currentJob.BarcodeStartsWith = current_barcode.starts_with;
                    this._currentJob.BarcodeMinimumLength = current_barcode.min_length;
                    this._currentJob.BarcodeMaximumLength = current_barcode.max_length;
                    this._currentJob.BarcodeIgnoreMissingCode39StartStop = current_barcode.IgnoreMissingCode39StartStop;
                    this._currentJob.BarcodeScanDistance = current_barcode.scan_distance;
                    // Auto repair isn't in the struct, so it is read straight from its checkbox.
                    this._currentJob.UseBarcodeAutoRepairImage = this.AutoRepairImage_CheckBox.Checked;
                    // Trim only guards the empty test; int.Parse sees and the job stores the
                    // untrimmed text. For example, 40 fails the range check, the user is warned,
                    // the box is cleared and an empty modulo is saved, while a letter makes
                    // int.Parse throw and the whole save return false.
                    if (!string.IsNullOrEmpty(current_barcode.modulo_value.Trim()))
                    {
                        if (int.Parse(current_barcode.modulo_value) < 1 || int.Parse(current_barcode.modulo_value) > 36)
                        {
                            LoggingNotification.LogWarningAndShowUser("The barcode modulo must be between 1 and 36. \nClearing the value.", ApplicationInstance.ApplicationInfo.ApplicationInstanceName);
                            this.IdentificationModulo_TextBox.Text = string.Empty;
                            // The struct copy is cleared as well as the box, because the job is
                            // written from the copy.
                            current_barcode.modulo_value = string.Empty;
                        }
                    }

                    this._currentJob.BarcodeModuloValue = current_barcode.modulo_value;
                    this._currentJob.BarcodeModuloWeightingMask = current_barcode.weighting_mask;
                    this._currentJob.BarcodeFixedPageCount = current_barcode.fixed_page_count;

                    this._currentJob.UseBarcodeMask = current_barcode.column_mask_1;
                    this._currentJob.BarcodeMaskStartingColumn = current_barcode.mask_start_column;
                    this._currentJob.BarcodeMaskEndingColumn = current_barcode.mask_end_column;
                    this._currentJob.UseBarcodeAsFileName = current_barcode.filename_value_1;
                    this._currentJob.UseBarcodeAsSubDirectoryName = current_barcode.subfolder_name_1;

                    this._currentJob.UseBarcodeMask2 = current_barcode.column_mask_2;
                    this._currentJob.BarcodeMaskStartingColumn2 = current_barcode.mask_start_column_2;
                    this._currentJob.BarcodeMaskEndingColumn2 = current_barcode.mask_end_column_2;
                    this._currentJob.UseBarcodeAsFileName2 = current_barcode.filename_value_2;
                    this._currentJob.UseBarcodeAsSubDirectoryName2 = current_barcode.subfolder_name_2;

                    this._currentJob.BarcodeRouteExceptions = current_barcode.route_to_folder;
                    // Stored through the job's setter, the counterpart of the expanding getter
                    // used in LoadFromJob.
                    this._currentJob.SetBarcodeRouteExceptionsDirectoryContractingDefault(_appContext, current_barcode.route_folder);
                    // Folds the four routing checkboxes into one flags value.
                    this._currentJob.BarcodeRouteExceptionFlags = CompactBarcodeExceptionFlags(current_barcode);
                    this._currentJob.BarcodeDisplayExceptionMessages = current_barcode.display_messages;
                    this._currentJob.BarcodeEmailExceptionMessages = current_barcode.email_messages;
                    this._currentJob.BarcodeEmailExceptionAddresses = current_barcode.email_addresses;
                    this._currentJob.WarnIfBarcodeIsMissingFromBatchStart = current_barcode.warn_if_missing;
                }
                else
                {
                    // Barcode 2 stores no exception settings, so only identification and
                    // extraction values go into the Barcode2 group.
                    this._currentJob.Barcode2Types = current_barcode.BarcodeTypes;
                    this._currentJob.Barcode2Location = current_barcode.barcode_location;
                    this._currentJob.Barcode2StartsWith = current_barcode.starts_with;
                    this._currentJob.Barcode2MinimumLength = current_barcode.min_length;
                    this._currentJob.Barcode2MaximumLength = current_barcode.max_length;
                    this._currentJob.Barcode2IgnoreMissingCode39StartStop = current_barcode.IgnoreMissingCode39StartStop;
                    this._currentJob.Barcode2ScanDistance = current_barcode.scan_distance;
                    this._currentJob.UseBarcode2AutoRepairImage = this.AutoRepairImage_CheckBox.Checked;

                    if (!string.IsNullOrEmpty(current_barcode.modulo_value.Trim()))
                    {
                        if (int.Parse(current_barcode.modulo_value) < 1 || int.Parse(current_barcode.modulo_value) > 36)
                        {
                            LoggingNotification.LogWarningAndShowUser("The barcode modulo must be between 1 and 36. \nClearing the value.", ApplicationInstance.ApplicationInfo.ApplicationInstanceName);
                            this.IdentificationModulo_TextBox.Text = string.Empty;
                            current_barcode.modulo_value = string.Empty;
                        }
                    }

                    this._currentJob.Barcode2ModuloValue = current_barcode.modulo_value;
                    this._currentJob.Barcode2ModuloWeightingMask = current_barcode.weighting_mask;
                    this._currentJob.Barcode2FixedPageCount = current_barcode.fixed_page_count;

                    this._currentJob.UseBarcode2Mask = current_barcode.column_mask_1;
                    this._currentJob.Barcode2MaskStartingColumn = current_barcode.mask_start_column;
                    this._currentJob.Barcode2MaskEndingColumn = current_barcode.mask_end_column;
                    this._currentJob.UseBarcode2AsFileName = current_barcode.filename_value_1;
                    this._currentJob.UseBarcode2AsSubDirectoryName = current_barcode.subfolder_name_1;

                    this._currentJob.UseBarcode2Mask2 = current_barcode.column_mask_2;
                    this._currentJob.Barcode2MaskStartingColumn2 = current_barcode.mask_start_column_2;
                    this._currentJob.Barcode2MaskEndingColumn2 = current_barcode.mask_end_column_2;
                    this._currentJob.UseBarcode2AsFileName2 = current_barcode.filename_value_2;
                    this._currentJob.UseBarcode2AsSubDirectoryName2 = current_barcode.subfolder_name_2;
                }

                // Written for both barcode numbers; for barcode 2 the hidden combo still holds the
                // value LoadFromJob selected, so the job's limit is saved unchanged.
                _currentJob.BcrMaxPageSize = StandardPaperSizes.GetPaperSizeFromName(this.SkipPagesLargerThan_ComboBox.Text);
                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        /// <summary>
        /// Writes the snapshot into the job's batch-header properties, including the restart flag
        /// and next batch ID, then persists the application settings. No exception settings are
        /// stored for the header.
        /// </summary>
        private bool SaveToJobBatchHeader()
        {
            try
            {
                if (_currentJob == null)
                {
                    throw new NullReferenceException($"{nameof(_currentJob)}");
                }

                BarcodeSettings_Form.BarcodeSettings_Struct current_barcode = this.CurrentBarcodeSettings;
                this._currentJob.BatchHeaderBarcodeTypes = current_barcode.BarcodeTypes;
                this._currentJob.BatchHeaderBarcodeLocation = current_barcode.barcode_location;
                this._currentJob.BatchHeaderBarcodeStartsWith = current_barcode.starts_with;
                this._currentJob.BatchHeaderBarcodeMinimumLength = current_barcode.min_length;
                this._currentJob.BatchHeaderBarcodeMaximumLength = current_barcode.max_length;
                this._currentJob.BatchHeaderBarcodeIgnoreMissingCode39StartStop = current_barcode.IgnoreMissingCode39StartStop;
                this._currentJob.BatchHeaderBarcodeScanDistance = current_barcode.scan_distance;
                this._currentJob.UseBatchHeaderBarcodeAutoRepairImage = this.AutoRepairImage_CheckBox.Checked;

                if (!string.IsNullOrEmpty(current_barcode.modulo_value.Trim()))
                {
                    if (int.Parse(current_barcode.modulo_value) < 1 || int.Parse(current_barcode.modulo_value) > 36)
                    {
                        LoggingNotification.LogWarningAndShowUser("The barcode modulo must be between 1 and 36. \nClearing the value.", ApplicationInstance.ApplicationInfo.ApplicationInstanceName);
                        this.IdentificationModulo_TextBox.Text = string.Empty;
                        current_barcode.modulo_value = string.Empty;
                    }
                }

                this._currentJob.BatchHeaderBarcodeModuloValue = current_barcode.modulo_value;
                this._currentJob.BatchHeaderBarcodeModuloWeightingMask = current_barcode.weighting_mask;
                this._currentJob.BatchHeaderBarcodeFixedPageCount = current_barcode.fixed_page_count;
                this._currentJob.BatchRestartBatchDocID = current_barcode.restart_batch_document;
                // Stored as typed, without parsing, so a value with leading zeros keeps them.
                this._currentJob.BatchHeaderLastBatchDocId = this.IdentificationNextBatchID_TextBox.Text;

                this._currentJob.BatchHeaderUseBarcodeMask = current_barcode.column_mask_1;
                this._currentJob.BatchHeaderBarcodeMaskStartingColumn = current_barcode.mask_start_column;
                this._currentJob.BatchHeaderBarcodeMaskEndingColumn = current_barcode.mask_end_column;
                this._currentJob.BatchHeaderUseBarcodeAsFileName = current_barcode.filename_value_1;
                this._currentJob.BatchHeaderUseBarcodeAsSubDirectoryName = current_barcode.subfolder_name_1;

                this._currentJob.BatchHeaderUseBarcodeMask2 = current_barcode.column_mask_2;
                this._currentJob.BatchHeaderBarcodeMaskStartingColumn2 = current_barcode.mask_start_column_2;
                this._currentJob.BatchHeaderBarcodeMaskEndingColumn2 = current_barcode.mask_end_column_2;
                this._currentJob.BatchHeaderUseBarcodeAsFileName2 = current_barcode.filename_value_2;
                this._currentJob.BatchHeaderUseBarcodeAsSubDirectoryName2 = current_barcode.subfolder_name_2;

                // Runs after the job is updated; if persisting throws, the catch below returns
                // false even though the job object already holds the new values.
                SettingsUtil.SerialiseAndSaveAppSettings(_appContext, _logger);

                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        /// <summary>
        /// Builds a flags value from the four routing booleans, starting from None; for example,
        /// only RouteImportFileExceptions and RouteExceptionDocuments set gives exactly those two
        /// bits. It is the inverse of the bit tests in LoadFromJob.
        /// </summary>
        private BarcodeExceptionFlags CompactBarcodeExceptionFlags(BarcodeSettings_Struct current_barcode)
        {
            BarcodeExceptionFlags flags = BarcodeExceptionFlags.None;

            if (current_barcode.RouteImportFolderExceptions)
            {
                flags |= BarcodeExceptionFlags.RouteImportFolderExceptions;
            }

            if (current_barcode.RouteImportFileExceptions)
            {
                flags |= BarcodeExceptionFlags.RouteImportFileExceptions;
            }

            if (current_barcode.RouteScanExceptions)
            {
                flags |= BarcodeExceptionFlags.RouteScanExceptions;
            }

            if (current_barcode.RouteExceptionDocuments)
            {
                flags |= BarcodeExceptionFlags.RouteExceptionDocuments;
            }

            return flags;
        }

        /// <summary>
        /// Loads the job's batch-header barcode. Exceptions don't apply to the header, so their
        /// controls are reset, the routing boxes hidden and the Exceptions tab removed; the
        /// page-size limit is hidden too, while restarts and next batch ID stay visible because
        /// only this mode uses them.
        /// </summary>
        private bool LoadFromJobBarcodeHeader()
        {
            try
            {
                // Fixed title, unlike LoadFromJob which includes the application name.
                this.Text = "Batch (1) Header Barcode Settings";
                this.Form_ToolTip.SetToolTip(this, "Barcode Fixed Page Count (-2 = sequential barcodes, -1 any barcode = new document, 0 = disabled, > 0 is the number of pages expected per barcoded document)");
                if (_currentJob == null)
                {
                    throw new NullReferenceException($"{nameof(_currentJob)}");
                }

                this._barcodeTypes = this._currentJob.BatchHeaderBarcodeTypes;
                UpdateBarcodeTypesTextBox();
                this.Location_ComboBox.SelectedValue = this._currentJob.BatchHeaderBarcodeLocation;
                this.IdentificationStartsWith_TextBox.Text = this._currentJob.BatchHeaderBarcodeStartsWith;
                this.IdentificationMinLength_TextBox.Text = this._currentJob.BatchHeaderBarcodeMinimumLength.ToString();
                this.IdentificationMaxLength_TextBox.Text = this._currentJob.BatchHeaderBarcodeMaximumLength.ToString();
                this.IgnoreMissingCode39StartStop_CheckBox.Checked = this._currentJob.BatchHeaderBarcodeIgnoreMissingCode39StartStop;
                this.ScanDistance_UpDown.Value = _currentJob.BatchHeaderBarcodeScanDistance;
                this.IdentificationModulo_TextBox.Text = this._currentJob.BatchHeaderBarcodeModuloValue;
                this.IdentificationWeighting_TextBox.Text = this._currentJob.BatchHeaderBarcodeModuloWeightingMask;
                this.IdentificationFixedPageCount_TextBox.Text = this._currentJob.BatchHeaderBarcodeFixedPageCount.ToString();
                // Restart flag and next batch ID are loaded only here and stored only by
                // SaveToJobBatchHeader.
                this.IdentificationRestarts_Checkbox.Checked = this._currentJob.BatchRestartBatchDocID;
                this.IdentificationNextBatchID_TextBox.Text = this._currentJob.BatchHeaderLastBatchDocId;
                this.AutoRepairImage_CheckBox.Checked = this._currentJob.UseBatchHeaderBarcodeAutoRepairImage;
                this.SkipPagesLargerThan_Label.Visible = false;
                this.SkipPagesLargerThan_ComboBox.Visible = false;

                this.ExtractionColumnMask1_CheckBox.Checked = this._currentJob.BatchHeaderUseBarcodeMask;
                this.ExtractionColumnMaskStart1_TextBox.Text = this._currentJob.BatchHeaderBarcodeMaskStartingColumn.ToString();
                this.ExtractionColumnMaskEnd1_TextBox.Text = this._currentJob.BatchHeaderBarcodeMaskEndingColumn.ToString();
                this.ExtractionFilenameValue1_CheckBox.Checked = this._currentJob.BatchHeaderUseBarcodeAsFileName;
                this.ExtractionSubFolderName1_CheckBox.Checked = this._currentJob.BatchHeaderUseBarcodeAsSubDirectoryName;

                this.ExtractionColumnMask2_CheckBox.Checked = this._currentJob.BatchHeaderUseBarcodeMask2;
                this.ExtractionColumnMaskStart2_TextBox.Text = this._currentJob.BatchHeaderBarcodeMaskStartingColumn2.ToString();
                this.ExtractionColumnMaskEnd2_TextBox.Text = this._currentJob.BatchHeaderBarcodeMaskEndingColumn2.ToString();
                this.ExtractionFilenameValue2_CheckBox.Checked = this._currentJob.BatchHeaderUseBarcodeAsFileName2;
                this.ExtractionSubFolderName2_CheckBox.Checked = this._currentJob.BatchHeaderUseBarcodeAsSubDirectoryName2;

                this.ExceptionsRouteExceptionsFolder_CheckBox.Checked = false;
                this.ExceptionsRouteExceptionsFolder_TextBox.Text = string.Empty;
                this.RouteImportFolderExceptions_CheckBox.Checked = false;
                this.RouteImportFileExceptions_CheckBox.Checked = false;
                this.RouteScanExceptions_CheckBox.Checked = false;
                this.RouteExceptionDocuments_CheckBox.Checked = false;
                this.ExceptionsDisplayMessages_CheckBox.Checked = false;
                this.ExceptionsEmailMessages_CheckBox.Checked = false;
                this.ExceptionsEmailAddress_TextBox.Text = string.Empty;
                this.ExceptionsWarnIfMissingFromStart_CheckBox.Checked = false;
                this.RouteImportFolderExceptions_CheckBox.Visible = false;
                this.RouteImportFileExceptions_CheckBox.Visible = false;
                this.RouteScanExceptions_CheckBox.Visible = false;
                this.RouteExceptionDocuments_CheckBox.Visible = false;
                // Removing the page takes it out of the tab strip for the rest of this form's
                // life; its controls still exist and CurrentBarcodeSettings still reads them.
                this.BarcodeSettings_TabControl.TabPages.Remove(this.Exceptions_Tab);

                // Show the Identification tab first
                this.BarcodeSettings_TabControl.SelectedTab = this.BarcodeSettings_TabControl.TabPages[0];
                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        /// <summary>
        /// Loads the route, then EnableControls(false) greys out the second value and the
        /// batch-only fields. The Exceptions tab is removed, yet LoadFromRoute has filled its
        /// folder and email controls, so SaveToRoute writes those loaded values back unchanged.
        /// </summary>
        private bool LoadForRouting()
        {
            // try and load the values
            if (LoadFromRoute())
            {
                EnableControls(false);

                // Turn off the settings that are not valid for routed jobs
                this.RouteImportFolderExceptions_CheckBox.Visible = false;
                this.RouteImportFileExceptions_CheckBox.Visible = false;
                this.RouteScanExceptions_CheckBox.Visible = false;
                this.RouteExceptionDocuments_CheckBox.Visible = false;
                this.BarcodeSettings_TabControl.TabPages.Remove(this.Exceptions_Tab);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Copies the route's barcode into the controls. Routes store only one extraction value, so
        /// the second value gets parseable defaults that the save ignores, and subfolder naming is
        /// forced off. Failures, including a null route or an out-of-range scan distance, are
        /// logged and returned as false.
        /// </summary>
        private bool LoadFromRoute()
        {
            try
            {
                this.Text = "Document Barcode Settings";
                this.Form_ToolTip.SetToolTip(this, "Barcode Fixed Page Count (-2 = sequential barcodes, -1 any barcode = new document, 0 = disabled, > 0 is the number of pages expected per barcoded document)");
                if (_currentRoute == null)
                {
                    throw new NullReferenceException($"{nameof(_currentRoute)}");
                }

                this._barcodeTypes = this._currentRoute.BarcodeTypes;
                UpdateBarcodeTypesTextBox();
                this.Location_ComboBox.SelectedValue = this._currentRoute.BarcodeLocation;
                this.IdentificationStartsWith_TextBox.Text = this._currentRoute.BarcodeStartsWith;
                this.IdentificationMinLength_TextBox.Text = this._currentRoute.BarcodeMinimumLength.ToString();
                this.IdentificationMaxLength_TextBox.Text = this._currentRoute.BarcodeMaximumLength.ToString();
                this.IgnoreMissingCode39StartStop_CheckBox.Checked = this._currentRoute.BarcodeIgnoreMissingCode39StartStop;
                // The up/down control throws if the stored distance is outside 1 to 10, which the
                // catch below turns into false.
                this.ScanDistance_UpDown.Value = _currentRoute.BarcodeScanDistance;
                this.IdentificationModulo_TextBox.Text = this._currentRoute.BarcodeModuloValue;
                this.IdentificationWeighting_TextBox.Text = this._currentRoute.BarcodeModuloWeightingMask;
                this.IdentificationFixedPageCount_TextBox.Text = this._currentRoute.BarcodeFixedPageCount.ToString();
                this.IdentificationRestarts_Checkbox.Checked = false;
                this.IdentificationRestarts_Checkbox.Visible = false;
                this.IdentificationNextBatchID_Label.Visible = false;
                this.IdentificationNextBatchID_TextBox.Visible = false;
                this.AutoRepairImage_CheckBox.Checked = this._currentRoute.UseBarcodeAutoRepairImage;
                this.SkipPagesLargerThan_Label.Visible = true;
                this.SkipPagesLargerThan_ComboBox.Visible = true;
                // Routes show and store the page-size limit, unlike the batch header and points.
                FormUtil.SafeComboBoxTextSelect(SkipPagesLargerThan_ComboBox, NameFromPaperSize(this._currentRoute.BcrMaxPageSize), 0);

                this.ExtractionColumnMask1_CheckBox.Checked = this._currentRoute.UseBarcodeMask;
                this.ExtractionColumnMaskStart1_TextBox.Text = this._currentRoute.BarcodeMaskStartingColumn.ToString();
                this.ExtractionColumnMaskEnd1_TextBox.Text = this._currentRoute.BarcodeMaskEndingColumn.ToString();
                this.ExtractionFilenameValue1_CheckBox.Checked = this._currentRoute.UseBarcodeAsFileName;
                this.ExtractionSubFolderName1_CheckBox.Checked = false;

                this.ExtractionColumnMask2_CheckBox.Checked = false;
                // These defaults let int.Parse in CurrentBarcodeSettings succeed even though
                // routes never store a second value.
                this.ExtractionColumnMaskStart2_TextBox.Text = "1";
                this.ExtractionColumnMaskEnd2_TextBox.Text = "255";
                this.ExtractionFilenameValue2_CheckBox.Checked = false;
                this.ExtractionSubFolderName2_CheckBox.Checked = false;

                this.ExceptionsRouteExceptionsFolder_CheckBox.Checked = this._currentRoute.BarcodeRouteExceptions;

                string directory = _currentRoute.BarcodeRouteExceptionsDirectory;
                // Display goes through RouteDefaultValues here and SaveToRoute goes through its
                // Collapse counterpart, so a change to one must be mirrored in the other.
                this.ExceptionsRouteExceptionsFolder_TextBox.Text = new RouteDefaultValues(_appContext).ExpandBarcodeRouteExceptionsDirectoryOrDefault(directory);

                this.RouteImportFolderExceptions_CheckBox.Checked = false;
                this.RouteImportFileExceptions_CheckBox.Checked = false;
                this.RouteScanExceptions_CheckBox.Checked = false;
                this.RouteExceptionDocuments_CheckBox.Checked = false;
                // Routes have no display-messages setting, so the box is left unticked.
                this.ExceptionsDisplayMessages_CheckBox.Checked = false;
                this.ExceptionsEmailMessages_CheckBox.Checked = this._currentRoute.BarcodeEmailExceptionMessages;
                this.ExceptionsEmailAddress_TextBox.Text = this._currentRoute.BarcodeEmailExceptionAddresses;
                this.ExceptionsWarnIfMissingFromStart_CheckBox.Visible = false;

                // Show the Identification tab first
                this.BarcodeSettings_TabControl.SelectedTab = this.BarcodeSettings_TabControl.TabPages[0];
                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        /// <summary>
        /// Writes the snapshot into the route and persists application settings. Only the first
        /// extraction value, the exceptions folder and its on/off flag, and the email settings are
        /// stored; the second value, subfolder naming, routing flags and display messages are not.
        /// </summary>
        private bool SaveToRoute()
        {
            try
            {
                if (_currentRoute == null)
                {
                    throw new NullReferenceException($"{nameof(_currentRoute)}");
                }

                BarcodeSettings_Form.BarcodeSettings_Struct current_barcode = this.CurrentBarcodeSettings;
                this._currentRoute.BarcodeTypes = current_barcode.BarcodeTypes;
                this._currentRoute.BarcodeLocation = current_barcode.barcode_location;
                this._currentRoute.BarcodeStartsWith = current_barcode.starts_with;
                this._currentRoute.BarcodeMinimumLength = current_barcode.min_length;
                this._currentRoute.BarcodeMaximumLength = current_barcode.max_length;
                this._currentRoute.BarcodeIgnoreMissingCode39StartStop = current_barcode.IgnoreMissingCode39StartStop;
                this._currentRoute.BarcodeScanDistance = current_barcode.scan_distance;
                this._currentRoute.UseBarcodeAutoRepairImage = this.AutoRepairImage_CheckBox.Checked;
                // The combo text is mapped back to a size, the reverse of NameFromPaperSize used
                // on load.
                this._currentRoute.BcrMaxPageSize = StandardPaperSizes.GetPaperSizeFromName(this.SkipPagesLargerThan_ComboBox.Text);
                if (!string.IsNullOrEmpty(current_barcode.modulo_value.Trim()))
                {
                    if (int.Parse(current_barcode.modulo_value) < 1 || int.Parse(current_barcode.modulo_value) > 36)
                    {
                        LoggingNotification.LogWarningAndShowUser("The barcode modulo must be between 1 and 36. \nClearing the value.", ApplicationInstance.ApplicationInfo.ApplicationInstanceName);
                        this.IdentificationModulo_TextBox.Text = string.Empty;
                        current_barcode.modulo_value = string.Empty;
                    }
                }

                this._currentRoute.BarcodeModuloValue = current_barcode.modulo_value;
                this._currentRoute.BarcodeModuloWeightingMask = current_barcode.weighting_mask;
                this._currentRoute.BarcodeFixedPageCount = current_barcode.fixed_page_count;

                this._currentRoute.UseBarcodeMask = current_barcode.column_mask_1;
                this._currentRoute.BarcodeMaskStartingColumn = current_barcode.mask_start_column;
                this._currentRoute.BarcodeMaskEndingColumn = current_barcode.mask_end_column;
                this._currentRoute.UseBarcodeAsFileName = current_barcode.filename_value_1;
                this._currentRoute.BarcodeRouteExceptions = current_barcode.route_to_folder;
                // Counterpart of the expand call in LoadFromRoute.
                this._currentRoute.BarcodeRouteExceptionsDirectory = new RouteDefaultValues(_appContext).CollapseBarcodeRouteExceptionsDirectoryOrEmptyIfDefault(current_barcode.route_folder);
                this._currentRoute.BarcodeEmailExceptionMessages = current_barcode.email_messages;
                this._currentRoute.BarcodeEmailExceptionAddresses = current_barcode.email_addresses;

                // Persisted before reporting success; a failure here also returns false after the
                // route object has already been changed.
                SettingsUtil.SerialiseAndSaveAppSettings(_appContext, _logger);
                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        /// <summary>
        /// Loads the route for separator barcodes. EnableControlsForSeparators greys out the
        /// extraction values and hides display messages, and the Extraction tab is removed, so the
        /// extraction values loaded from the route pass back through SaveToRoute unchanged.
        /// </summary>
        private bool LoadForRoutingSeparators()
        {
            // try and load the values
            if (LoadFromRoute())
            {
                // disable off the controls for the barcode values
                EnableControlsForSeparators(false);

                // Turn off the settings that are not valid for routed jobs
                this.RouteImportFolderExceptions_CheckBox.Visible = false;
                this.RouteImportFileExceptions_CheckBox.Visible = false;
                this.RouteScanExceptions_CheckBox.Visible = false;
                this.RouteExceptionDocuments_CheckBox.Visible = false;
                // The Extraction tab goes instead of Exceptions, so separators keep exception
                // routing and email settings.
                this.BarcodeSettings_TabControl.TabPages.Remove(this.Extraction_Tab);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Loads the point, then hides or removes location, fixed page count, batch fields,
        /// filename and subfolder options, the second value and the Exceptions tab, leaving roughly
        /// what SaveToPoint stores.
        /// </summary>
        private bool LoadForRegoIDPoints()
        {
            // try and load the values
            if (LoadFromPoint())
            {
                // disable off the controls we don't need
                EnableControls(false);
                this.BarcodeSettings_TabControl.TabPages.Remove(this.Exceptions_Tab);
                this.ExtractionFilenameValue1_CheckBox.Visible = false;
                this.ExtractionSubFolderName1_CheckBox.Visible = false;
                // Hiding the group box hides every control of the second value at once.
                this.ExtractionBarcodeValue2_GroupBox.Visible = false;
                this.Location_TextBox.Visible = false;
                this.Location_ComboBox.Visible = false;
                this.IdentificationFixedPageCount_Label.Visible = false;
                this.IdentificationFixedPageCount_TextBox.Visible = false;
                this.IdentificationNextBatchID_Label.Visible = false;
                this.IdentificationNextBatchID_TextBox.Visible = false;
                this.IdentificationRestarts_Checkbox.Visible = false;
                this.RouteImportFolderExceptions_CheckBox.Visible = false;
                this.RouteImportFileExceptions_CheckBox.Visible = false;
                this.RouteScanExceptions_CheckBox.Visible = false;
                this.RouteExceptionDocuments_CheckBox.Visible = false;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Copies the point's barcode into the controls. Fixed page count and the second mask
        /// aren't loaded, and OK_Button_Click gives their blank boxes parseable defaults so the
        /// snapshot can still be built.
        /// </summary>
        private bool LoadFromPoint()
        {
            try
            {
                if (this._currentPoint == null)
                {
                    throw new NullReferenceException($"{nameof(_currentPoint)}");
                }

                this._barcodeTypes = this._currentPoint.BarcodeTypes;
                UpdateBarcodeTypesTextBox();
                // Points store no location, so the combo is set to anywhere on page and
                // SaveToPoint never reads it back.
                this.Location_ComboBox.SelectedValue = BarcodeSearchLocations.AnyWhereOnPage;
                this.IdentificationStartsWith_TextBox.Text = this._currentPoint.BarcodeStartsWith;
                this.IdentificationMinLength_TextBox.Text = this._currentPoint.BarcodeMinimumLength.ToString();
                this.IdentificationMaxLength_TextBox.Text = this._currentPoint.BarcodeMaximumLength.ToString();
                this.IgnoreMissingCode39StartStop_CheckBox.Checked = this._currentPoint.BarcodeIgnoreMissingCode39StartStop;
                this.ScanDistance_UpDown.Value = _currentPoint.BarcodeScanDistance;
                this.IdentificationModulo_TextBox.Text = this._currentPoint.BarcodeModuloValue;
                this.IdentificationWeighting_TextBox.Text = this._currentPoint.BarcodeModuloWeightingMask;

                // disable off the controls we don't need
                this.AutoRepairImage_CheckBox.Visible = false;
                this.SkipPagesLargerThan_Label.Visible = false;
                this.SkipPagesLargerThan_ComboBox.Visible = false;

                this.ExtractionColumnMask1_CheckBox.Checked = this._currentPoint.UseBarcodeMask;
                this.ExtractionColumnMaskStart1_TextBox.Text = this._currentPoint.BarcodeMaskStartingColumn.ToString();
                this.ExtractionColumnMaskEnd1_TextBox.Text = this._currentPoint.BarcodeMaskEndingColumn.ToString();

                // The warn-if-missing option is hidden along with the Exceptions tab removed
                // later.
                this.ExceptionsWarnIfMissingFromStart_CheckBox.Visible = false;

                // Show the Identification tab first
                this.BarcodeSettings_TabControl.SelectedTab = this.BarcodeSettings_TabControl.TabPages[0];
                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        /// <summary>
        /// Writes identification values and the first column mask to the point, then persists
        /// application settings; location, page counts, page-size limit, auto repair and exceptions
        /// are not stored for points.
        /// </summary>
        private bool SaveToPoint()
        {
            try
            {
                if (this._currentPoint == null)
                {
                    throw new NullReferenceException($"{nameof(_currentPoint)}");
                }

                BarcodeSettings_Form.BarcodeSettings_Struct current_barcode = this.CurrentBarcodeSettings;
                this._currentPoint.BarcodeTypes = current_barcode.BarcodeTypes;
                this._currentPoint.BarcodeStartsWith = current_barcode.starts_with;
                this._currentPoint.BarcodeMinimumLength = current_barcode.min_length;
                this._currentPoint.BarcodeMaximumLength = current_barcode.max_length;
                this._currentPoint.BarcodeIgnoreMissingCode39StartStop = current_barcode.IgnoreMissingCode39StartStop;
                this._currentPoint.BarcodeScanDistance = current_barcode.scan_distance;
                if (!string.IsNullOrEmpty(current_barcode.modulo_value.Trim()))
                {
                    if (int.Parse(current_barcode.modulo_value) < 1 || int.Parse(current_barcode.modulo_value) > 36)
                    {
                        LoggingNotification.LogWarningAndShowUser("The barcode modulo must be between 1 and 36. \nClearing the value.", ApplicationInstance.ApplicationInfo.ApplicationInstanceName);
                        this.IdentificationModulo_TextBox.Text = string.Empty;
                        current_barcode.modulo_value = string.Empty;
                    }
                }

                this._currentPoint.BarcodeModuloValue = current_barcode.modulo_value;
                this._currentPoint.BarcodeModuloWeightingMask = current_barcode.weighting_mask;

                this._currentPoint.UseBarcodeMask = current_barcode.column_mask_1;
                this._currentPoint.BarcodeMaskStartingColumn = current_barcode.mask_start_column;
                this._currentPoint.BarcodeMaskEndingColumn = current_barcode.mask_end_column;

                SettingsUtil.SerialiseAndSaveAppSettings(_appContext, _logger);
                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        /// <summary>
        /// Sets enabled state for Routing mode. Tabs, group boxes, identification fields, the first
        /// mask, filename 1 and the exceptions controls are enabled whatever the argument; only
        /// restarts, next batch ID, subfolder 1 and the second value follow it. Dependent boxes
        /// copy their checkbox's current state, so this must run after the values are loaded.
        /// </summary>
        private void EnableControls(bool enable)
        {
            // Do the tabs & group boxes first
            this.BarcodeSettings_TabControl.Enabled = true;
            this.Identification_GroupBox.Enabled = true;
            this.Extraction_GroupBox.Enabled = true;
            this.Exceptions_GroupBox.Enabled = true;

            // disable off the controls we don't need
            this.IdentificationFixedPageCount_Label.Enabled = true;
            this.IdentificationFixedPageCount_TextBox.Enabled = true;
            this.IdentificationRestarts_Checkbox.Enabled = enable;
            this.IdentificationNextBatchID_Label.Enabled = enable;
            this.IdentificationNextBatchID_TextBox.Enabled = enable;
            this.AutoRepairImage_CheckBox.Enabled = true;

            this.ExtractionColumnMask1_CheckBox.Enabled = true;
            // Mask boxes follow their checkbox as loaded, matching what the checkbox handler does
            // later.
            this.ExtractionColumnMaskStart1_TextBox.Enabled = this.ExtractionColumnMask1_CheckBox.Checked;
            this.ExtractionColumnMaskEnd1_TextBox.Enabled = this.ExtractionColumnMask1_CheckBox.Checked;
            this.ExtractionFilenameValue1_CheckBox.Enabled = true;
            this.ExtractionSubFolderName1_CheckBox.Enabled = enable;
            this.ExtractionBarcodeValue2_GroupBox.Enabled = enable;
            this.ExtractionColumnMask2_CheckBox.Enabled = enable;
            this.ExtractionColumnMaskStart2_TextBox.Enabled = this.ExtractionColumnMask2_CheckBox.Checked;
            this.ExtractionColumnMaskEnd2_TextBox.Enabled = this.ExtractionColumnMask2_CheckBox.Checked;
            this.ExtractionFilenameValue2_CheckBox.Enabled = enable;
            this.ExtractionSubFolderName2_CheckBox.Enabled = enable;

            this.ExceptionsRouteExceptionsFolder_CheckBox.Enabled = true;
            this.ExceptionsRouteExceptionsFolder_TextBox.Enabled = this.ExceptionsRouteExceptionsFolder_CheckBox.Checked;
            this.ExceptionsRouteExceptionsFolder_Button.Enabled = this.ExceptionsRouteExceptionsFolder_CheckBox.Checked;
            this.RouteImportFolderExceptions_CheckBox.Enabled = this.ExceptionsRouteExceptionsFolder_CheckBox.Checked;
            this.RouteImportFileExceptions_CheckBox.Enabled = this.ExceptionsRouteExceptionsFolder_CheckBox.Checked;
            this.RouteScanExceptions_CheckBox.Enabled = this.ExceptionsRouteExceptionsFolder_CheckBox.Checked;
            // Needs routing on and a fixed page count of exactly 1: text 1 enables it, while
            // blank, -1 or 2 leave it disabled.
            this.RouteExceptionDocuments_CheckBox.Enabled = this.ExceptionsRouteExceptionsFolder_CheckBox.Checked && ToInt32(this.IdentificationFixedPageCount_TextBox.Text, 0) == 1;
            this.ExceptionsDisplayMessages_CheckBox.Enabled = this.ExceptionsRouteExceptionsFolder_CheckBox.Checked;
            this.ExceptionsEmailMessages_CheckBox.Enabled = this.ExceptionsRouteExceptionsFolder_CheckBox.Checked;
            // Here the address box follows the email box alone; the routing checkbox handler also
            // requires routing on.
            this.ExceptionsEmailAddress_TextBox.Enabled = this.ExceptionsEmailMessages_CheckBox.Checked;
            this.EnabledForEvaluation_Label.Enabled = true;

            this.OK_Button.Enabled = true;
            this.Cancel_Button.Enabled = true;
        }

        /// <summary>
        /// TryParse with a fallback: text 1 gives 1, while letters, blank text or a number beyond
        /// the int range gives default_value.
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
        /// Same as EnableControls except that the first mask checkbox and filename 1 also follow
        /// the argument, and display messages is unticked and hidden.
        /// </summary>
        private void EnableControlsForSeparators(bool enable)
        {
            // Do the tabs & group boxes first
            this.BarcodeSettings_TabControl.Enabled = true;
            this.Identification_GroupBox.Enabled = true;
            this.Extraction_GroupBox.Enabled = true;
            this.Exceptions_GroupBox.Enabled = true;

            // disable off the controls we don't need
            this.IdentificationFixedPageCount_Label.Enabled = true;
            this.IdentificationFixedPageCount_TextBox.Enabled = true;
            this.IdentificationRestarts_Checkbox.Enabled = enable;
            this.IdentificationNextBatchID_Label.Enabled = enable;
            this.IdentificationNextBatchID_TextBox.Enabled = enable;
            this.AutoRepairImage_CheckBox.Enabled = true;

            this.ExtractionColumnMask1_CheckBox.Enabled = enable;
            this.ExtractionColumnMaskStart1_TextBox.Enabled = this.ExtractionColumnMask1_CheckBox.Checked;
            this.ExtractionColumnMaskEnd1_TextBox.Enabled = this.ExtractionColumnMask1_CheckBox.Checked;
            this.ExtractionFilenameValue1_CheckBox.Enabled = enable;
            this.ExtractionSubFolderName1_CheckBox.Enabled = enable;
            this.ExtractionBarcodeValue2_GroupBox.Enabled = enable;
            this.ExtractionColumnMask2_CheckBox.Enabled = enable;
            this.ExtractionColumnMaskStart2_TextBox.Enabled = this.ExtractionColumnMask2_CheckBox.Checked;
            this.ExtractionColumnMaskEnd2_TextBox.Enabled = this.ExtractionColumnMask2_CheckBox.Checked;
            this.ExtractionFilenameValue2_CheckBox.Enabled = enable;
            this.ExtractionSubFolderName2_CheckBox.Enabled = enable;

            this.ExceptionsRouteExceptionsFolder_CheckBox.Enabled = true;
            this.ExceptionsRouteExceptionsFolder_TextBox.Enabled = this.ExceptionsRouteExceptionsFolder_CheckBox.Checked;
            this.ExceptionsRouteExceptionsFolder_Button.Enabled = this.ExceptionsRouteExceptionsFolder_CheckBox.Checked;
            this.RouteImportFolderExceptions_CheckBox.Enabled = this.ExceptionsRouteExceptionsFolder_CheckBox.Checked;
            this.RouteImportFileExceptions_CheckBox.Enabled = this.ExceptionsRouteExceptionsFolder_CheckBox.Checked;
            this.RouteScanExceptions_CheckBox.Enabled = this.ExceptionsRouteExceptionsFolder_CheckBox.Checked;
            this.RouteExceptionDocuments_CheckBox.Enabled = this.ExceptionsRouteExceptionsFolder_CheckBox.Checked && ToInt32(this.IdentificationFixedPageCount_TextBox.Text, 0) == 1;
            this.ExceptionsDisplayMessages_CheckBox.Checked = false;
            this.ExceptionsDisplayMessages_CheckBox.Visible = false;
            this.ExceptionsEmailMessages_CheckBox.Enabled = this.ExceptionsRouteExceptionsFolder_CheckBox.Checked;
            this.ExceptionsEmailAddress_TextBox.Enabled = this.ExceptionsEmailMessages_CheckBox.Checked;
            this.EnabledForEvaluation_Label.Enabled = true;

            this.OK_Button.Enabled = true;
            this.Cancel_Button.Enabled = true;
        }

        /// <summary>
        /// Opens the folder browser starting at the box's path with placeholders expanded; a
        /// confirmed choice replaces the box text with the chosen literal path, so any placeholder
        /// in the previous text is lost.
        /// </summary>
        private void ExceptionsRouteExceptionsFolder_Button_Click(object sender, EventArgs e)
        {
            string folder = string.Empty;

            try
            {
                folder = this._placeholderReplacer.Replace(this.ExceptionsRouteExceptionsFolder_TextBox.Text);
                // When it returns false the box is left as it was.
                if (OIFileDialog.BrowseForFolder(this, "Select output directory", folder, out string destination_directory))
                {
                    this.ExceptionsRouteExceptionsFolder_TextBox.Text = destination_directory;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                // Reports the expanded folder text, or an empty name if the failure came from the
                // expansion itself.
                LoggingNotification.LogWarningAndShowUser($"Unable to create directory '{folder}'", ApplicationInstance.ApplicationInfo.ApplicationInstanceName);
            }
        }

        /// <summary>
        /// Keeps the address box usable only while email messages is ticked.
        /// </summary>
        private void ExceptionsEmailMessages_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            this.ExceptionsEmailAddress_TextBox.Enabled = this.ExceptionsEmailMessages_CheckBox.Checked;
        }

        /// <summary>
        /// Keeps the exceptions controls in step with routing: with it off every routing, display
        /// and email control is disabled, and the address box needs both routing and email ticked.
        /// </summary>
        private void ExceptionsRouteExceptionsFolder_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            this.ExceptionsRouteExceptionsFolder_TextBox.Enabled = this.ExceptionsRouteExceptionsFolder_CheckBox.Checked;
            this.ExceptionsRouteExceptionsFolder_Button.Enabled = this.ExceptionsRouteExceptionsFolder_CheckBox.Checked;
            this.RouteImportFolderExceptions_CheckBox.Enabled = this.ExceptionsRouteExceptionsFolder_CheckBox.Checked;
            this.RouteImportFileExceptions_CheckBox.Enabled = this.ExceptionsRouteExceptionsFolder_CheckBox.Checked;
            this.RouteScanExceptions_CheckBox.Enabled = this.ExceptionsRouteExceptionsFolder_CheckBox.Checked;
            this.RouteExceptionDocuments_CheckBox.Enabled = this.ExceptionsRouteExceptionsFolder_CheckBox.Checked && ToInt32(this.IdentificationFixedPageCount_TextBox.Text, 0) == 1;
            this.ExceptionsDisplayMessages_CheckBox.Enabled = this.ExceptionsRouteExceptionsFolder_CheckBox.Checked;
            this.ExceptionsEmailMessages_CheckBox.Enabled = this.ExceptionsRouteExceptionsFolder_CheckBox.Checked;
            this.ExceptionsEmailAddress_TextBox.Enabled = this.ExceptionsRouteExceptionsFolder_CheckBox.Checked && this.ExceptionsEmailMessages_CheckBox.Checked;
        }

        /// <summary>
        /// Unticking the partner boxes raises their own CheckedChanged, but each of these handlers
        /// acts only when its box becomes ticked, so the chain stops after one step.
        /// </summary>
        private void ExtractionFilenameValue1_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // if value #1 is used as the filename then it can't be the subfolder and value #2 can't be the filename
            if (this.ExtractionFilenameValue1_CheckBox.Checked)
            {
                this.ExtractionSubFolderName1_CheckBox.Checked = false;
                this.ExtractionFilenameValue2_CheckBox.Checked = false;
            }
        }

        /// <summary>
        /// Mirror of the value 1 handler; unticking the partners ends the chain in the same way.
        /// </summary>
        private void ExtractionFilenameValue2_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // if value #2 is used as the filename then it can't be the subfolder and value #1 can't be the filename
            if (this.ExtractionFilenameValue2_CheckBox.Checked)
            {
                this.ExtractionSubFolderName2_CheckBox.Checked = false;
                this.ExtractionFilenameValue1_CheckBox.Checked = false;
            }
        }

        /// <summary>
        /// Together the four handlers keep at most one filename box and one subfolder box ticked
        /// across both values and never both on one value; filename on value 1 with subfolder on
        /// value 2 is allowed.
        /// </summary>
        private void ExtractionSubFolderName1_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // if value #1 is used as the subfolder then it can't be the filename and value #2 can't be the subfolder
            if (this.ExtractionSubFolderName1_CheckBox.Checked)
            {
                this.ExtractionFilenameValue1_CheckBox.Checked = false;
                this.ExtractionSubFolderName2_CheckBox.Checked = false;
            }
        }

        /// <summary>
        /// Mirror of the value 1 subfolder handler.
        /// </summary>
        private void ExtractionSubFolderName2_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // if value #2 is used as the subfolder then it can't be the filename and value #1 can't be the subfolder
            if (this.ExtractionSubFolderName2_CheckBox.Checked)
            {
                this.ExtractionFilenameValue2_CheckBox.Checked = false;
                this.ExtractionSubFolderName1_CheckBox.Checked = false;
            }
        }

        /// <summary>
        /// Start and end boxes are editable only while their mask is on; the designer starts them
        /// disabled.
        /// </summary>
        private void ExtractionColumnMask1_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            this.ExtractionColumnMaskStart1_TextBox.Enabled = this.ExtractionColumnMask1_CheckBox.Checked;
            this.ExtractionColumnMaskEnd1_TextBox.Enabled = this.ExtractionColumnMask1_CheckBox.Checked;
        }

        /// <summary>
        /// Same rule for the second mask's boxes.
        /// </summary>
        private void ExtractionColumnMask2_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            this.ExtractionColumnMaskStart2_TextBox.Enabled = this.ExtractionColumnMask2_CheckBox.Checked;
            this.ExtractionColumnMaskEnd2_TextBox.Enabled = this.ExtractionColumnMask2_CheckBox.Checked;
        }

        /// <summary>
        /// Closing ends the modal dialog; the designer gives this button a DialogResult of Cancel,
        /// which is what the caller receives, and nothing is saved.
        /// </summary>
        private void Cancel_Button_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void ExtractionColumnMaskStart1_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            //  only digits and backspace
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void IdentificationMinLength_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            //  only digits and backspace
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void IdentificationMaxLength_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            //  only digits and backspace
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        /// <summary>
        /// Passes false where the other numeric boxes pass true.
        /// </summary>
        private void IdentificationFixedPageCount_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            //  only digits
            FormUtil.AllowDigitsOnly(sender, e, false);
        }

        private void ExtractionColumnMaskEnd1_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // only digits and backspace
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void ExtractionColumnMaskStart2_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            //  only digits and backspace
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void ExtractionColumnMaskEnd2_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            //  only digits and backspace
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void ExceptionsEmailAddress_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            //  ignore quote characters
            FormUtil.IgnoreQuotes(e, true);
        }

        /// <summary>
        /// Validates, saves and closes. Each failed check warns, focuses the offending box and
        /// returns, leaving the dialog open with nothing saved; only a true result from
        /// SaveSettings closes it.
        /// </summary>
        private void OK_Button_Click(object sender, EventArgs e)
        {
            // Defaults
            FormUtil.SetTextBoxIfBlank(this.IdentificationMinLength_TextBox, "0");
            FormUtil.SetTextBoxIfBlank(this.IdentificationMaxLength_TextBox, "0");
            // A blank fixed page count becomes -1; the form-level tooltip describes -1 as any
            // barcode starting a new document.
            FormUtil.SetTextBoxIfBlank(this.IdentificationFixedPageCount_TextBox, "-1");
            // Mask defaults cover the full accepted range of 1 to 255, and they are applied to
            // hidden and disabled boxes too so the snapshot parses.
            FormUtil.SetTextBoxIfBlank(this.ExtractionColumnMaskStart1_TextBox, "1");
            FormUtil.SetTextBoxIfBlank(this.ExtractionColumnMaskEnd1_TextBox, "255");
            FormUtil.SetTextBoxIfBlank(this.ExtractionColumnMaskStart2_TextBox, "1");
            FormUtil.SetTextBoxIfBlank(this.ExtractionColumnMaskEnd2_TextBox, "255");

            int start_column;
            int end_column;

            // Mask #1
            if (this.ExtractionColumnMask1_CheckBox.Checked)
            {
                // Only a ticked mask is validated; an unticked mask keeps whatever numbers its
                // boxes hold and they are saved as they are.
                start_column = int.Parse(this.ExtractionColumnMaskStart1_TextBox.Text);
                end_column = int.Parse(this.ExtractionColumnMaskEnd1_TextBox.Text);

                // start column
                if (start_column < 1 || start_column > 255)
                {
                    LoggingNotification.LogWarningAndShowUser("Please enter a Column Mask Start value of between 1 and 255", ApplicationInstance.ApplicationInfo.ApplicationInstanceName);
                    this.ExtractionColumnMaskStart1_TextBox.Focus();
                    return;
                }

                // end column
                if (end_column < 1 || end_column > 255)
                {
                    LoggingNotification.LogWarningAndShowUser("Please enter a Column Mask End value of between 1 and 255", ApplicationInstance.ApplicationInfo.ApplicationInstanceName);
                    this.ExtractionColumnMaskEnd1_TextBox.Focus();
                    return;
                }

                // ending must be higher than starting
                if (end_column < start_column)
                {
                    // Equal columns pass, so a start and end of 5 is accepted; a start of 12 with
                    // an end of 8 fails here and focus goes to the start box.
                    LoggingNotification.LogWarningAndShowUser("Invalid End Column specified in Column Mask settings. Must be greater than Start Column.", ApplicationInstance.ApplicationInfo.ApplicationInstanceName);
                    this.ExtractionColumnMaskStart1_TextBox.Focus();
                    return;
                }
            }

            // Mask #2
            if (this.ExtractionColumnMask2_CheckBox.Checked)
            {
                // Same three checks for mask 2, focusing its own boxes.
                start_column = int.Parse(this.ExtractionColumnMaskStart2_TextBox.Text);
                end_column = int.Parse(this.ExtractionColumnMaskEnd2_TextBox.Text);

                // start column
                if (start_column < 1 || start_column > 255)
                {
                    LoggingNotification.LogWarningAndShowUser("Please enter a Column Mask Start value of between 1 and 255", ApplicationInstance.ApplicationInfo.ApplicationInstanceName);
                    this.ExtractionColumnMaskStart2_TextBox.Focus();
                    return;
                }

                // end column
                if (end_column < 1 || end_column > 255)
                {
                    LoggingNotification.LogWarningAndShowUser("Please enter a Column Mask End value of between 1 and 255", ApplicationInstance.ApplicationInfo.ApplicationInstanceName);
                    this.ExtractionColumnMaskEnd2_TextBox.Focus();
                    return;
                }

                // ending must be higher than starting
                if (end_column < start_column)
                {
                    LoggingNotification.LogWarningAndShowUser("Invalid End Column specified in Column Mask settings. Must be greater than Start Column.", ApplicationInstance.ApplicationInfo.ApplicationInstanceName);
                    this.ExtractionColumnMaskStart2_TextBox.Focus();
                    return;
                }
            }

            // The folder is checked only when routing is on; placeholders are expanded first so
            // the existence test uses the real path, while the box keeps its placeholder text for
            // saving.
            if (this.ExceptionsRouteExceptionsFolder_CheckBox.Checked)
            {
                string directory = this._placeholderReplacer.Replace(ExceptionsRouteExceptionsFolder_TextBox.Text);
                if (!string.IsNullOrEmpty(directory))
                {
                    if (!Directory.Exists(directory))
                    {
                        // Declining creation still saves, and so does a failed creation after its
                        // warning, because nothing below returns early.
                        if (MessageBox.Show($"The directory '{directory}' does not exist. Would you like to create it now?", string.Empty, MessageBoxButtons.YesNo) == DialogResult.Yes)
                        {
                            // CreateDirectory also creates missing parent folders; the existence
                            // check after it decides whether to warn.
                            Directory.CreateDirectory(directory);
                            if (!Directory.Exists(directory))
                            {
                                LoggingNotification.LogWarningAndShowUser($"Unable to create directory '{directory}'", ApplicationInstance.ApplicationInfo.ApplicationInstanceName);
                            }
                        }
                    }
                }
            }

            // The wait cursor covers the save, which in most modes persists the application
            // settings; both branches restore it.
            this.Cursor = Cursors.WaitCursor;
            if (this.SaveSettings())
            {
                this.Cursor = Cursors.Default;
                // DialogResult is set before Close so the caller of ShowDialog gets OK; on failure
                // the dialog stays open and the Save method has already logged the cause.
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            else
            {
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Show the form - passing in the job and barcode number so the job can be updated if the
        /// user presses the OK button.
        /// </summary>
        internal DialogResult ShowDialog(IWin32Window owner, BarcodeSettings_Form.ShowReasons showing_for_reason, JobConfiguration current_job, RouteConfiguration current_route, KfiPointConfiguration current_point, int barcode_number, PlaceholderReplacer placeholder_replacer)
        {
            // Every argument is stored before showing because SetupForm, passed to ShowOIDialog
            // below, reads these fields; arguments the chosen reason doesn't use may be null.
            _showingForReason = showing_for_reason;
            _currentJob = current_job;
            _currentRoute = current_route;
            _currentPoint = current_point;
            _barcodeNumber = barcode_number;
            _placeholderReplacer = placeholder_replacer;

            return ShowOIDialog(owner, SetupForm);
        }

        /// <summary>
        /// Prepares the form for the stored reason and returns the chosen Load method's result. The
        /// location list is bound before dispatch because every load assigns
        /// Location_ComboBox.SelectedValue.
        /// </summary>
        private bool SetupForm()
        {
            // evaluation bits
            if (_appContext.License.IsProEvaluation)
            {
                // Evaluation licences show the label and red group captions; nothing else about
                // the form changes.
                this.EnabledForEvaluation_Label.Visible = true;
                this.Identification_GroupBox.ForeColor = Color.Red;
                this.Extraction_GroupBox.ForeColor = Color.Red;
                this.Exceptions_GroupBox.ForeColor = Color.Red;
            }

            // DisplayMember and ValueMember are set before DataSource so the binding uses them
            // from the start; SelectedValue then yields a BarcodeSearchLocations value, which
            // CurrentBarcodeSettings casts directly.
            Location_ComboBox.DisplayMember = "Name";
            Location_ComboBox.ValueMember = "Value";
            Location_ComboBox.DataSource = new[]
            {
                new ValueBackedComboBoxItem<BarcodeSearchLocations>("Anywhere on page", BarcodeSearchLocations.AnyWhereOnPage),
                new ValueBackedComboBoxItem<BarcodeSearchLocations>("Corners of page", BarcodeSearchLocations.AnyCornerOnPage),
                new ValueBackedComboBoxItem<BarcodeSearchLocations>("Top third of page", BarcodeSearchLocations.Top),
                new ValueBackedComboBoxItem<BarcodeSearchLocations>("Middle third of page", BarcodeSearchLocations.Middle),
                new ValueBackedComboBoxItem<BarcodeSearchLocations>("Bottom third of page", BarcodeSearchLocations.Bottom),
                new ValueBackedComboBoxItem<BarcodeSearchLocations>("Top left corner of page", BarcodeSearchLocations.TopLeftCorner),
                new ValueBackedComboBoxItem<BarcodeSearchLocations>("Bottom left corner of page", BarcodeSearchLocations.BottomLeftCorner),
                new ValueBackedComboBoxItem<BarcodeSearchLocations>("Top right corner of page", BarcodeSearchLocations.TopRightCorner),
                new ValueBackedComboBoxItem<BarcodeSearchLocations>("Bottom right corner of page", BarcodeSearchLocations.BottomRightCorner)
            };

            // Always start with the Identification tab
            this.BarcodeSettings_TabControl.SelectedTab = this.BarcodeSettings_TabControl.TabPages[0];

            switch (_showingForReason)
            {
                case ShowReasons.RegoIDPoints:
                    return LoadForRegoIDPoints();

                case ShowReasons.Routing:
                    return LoadForRouting();

                case ShowReasons.RoutingSeparators:
                    return LoadForRoutingSeparators();

                case ShowReasons.Scan:
                    return LoadForScan();

                case ShowReasons.ScanBatchHeader:
                    return LoadFromJobBarcodeHeader();

                default:
                    // No load ran, so the controls keep their designer defaults; the false result
                    // goes back to ShowOIDialog.
                    _logger.LogError($"Invalid Showing Reason '{_showingForReason}'");
                    return false;
            }
        }

        /// <summary>
        /// Keeps the exception-documents box in step while the count is typed; the same rule
        /// appears in the routing handler and both EnableControls methods.
        /// </summary>
        private void IdentificationFixedPageCount_TextBox_TextChanged(object sender, EventArgs e)
        {
            // Enable RouteExceptionDocuments when BarcodeFixedPageCount is '1'
            this.RouteExceptionDocuments_CheckBox.Enabled = this.ExceptionsRouteExceptionsFolder_CheckBox.Checked && ToInt32(this.IdentificationFixedPageCount_TextBox.Text, 0) == 1;
        }

        /// <summary>
        /// Builds the list offered in the type dialog. Scan barcode 1 gets the two macro PDF
        /// entries in front, and Scan or ScanBatchHeader gets a None entry before everything, so
        /// Scan barcode 1 offers None, the separator, the start, then the supported types.
        /// </summary>
        private void SelectTypes_Button_Click(object sender, EventArgs e)
        {
            // ToList makes a new list, so the inserts below don't alter the shared constant.
            List<BarcodeTypeFlags> barcode_types = ApplicationConstants.SUPPORTED_RECOGNITION_BARCODE_TYPES.ToList();
            if (_showingForReason == ShowReasons.Scan && _barcodeNumber == 1)
            {
                // The custom values are cast to BarcodeTypeFlags so they fit in the same list.
                barcode_types.InsertRange(0, new[] { (BarcodeTypeFlags)(BarcodeTypeFlagsCustom.BarcodeMacroPdfSeparator), (BarcodeTypeFlags)(BarcodeTypeFlagsCustom.BarcodeMacroPdfStart) });
            }

            if (_showingForReason == ShowReasons.Scan || _showingForReason == ShowReasons.ScanBatchHeader)
            {
                barcode_types.Insert(0, (BarcodeTypeFlags)(BarcodeTypeFlagsCustom.None));
            }

            using (BarcodeType_Dialog frm_barcode = new BarcodeType_Dialog(this._appContext, _logger))
            {
                // Passed by ref so the dialog writes its selection straight into _barcodeTypes.
                frm_barcode.ShowBarcodeTypeDialog(this, barcode_types.ToArray(), ref _barcodeTypes);
            }

            // Refreshed in every case; when the selection didn't change this just redraws the same
            // names.
            UpdateBarcodeTypesTextBox();
        }

        /// <summary>
        /// Turns a stored page size into the text used to select it in
        /// SkipPagesLargerThan_ComboBox; SaveToJob and SaveToRoute map the text back with
        /// StandardPaperSizes.GetPaperSizeFromName. None and any size not listed here both give the
        /// same none text.
        /// </summary>
        private string NameFromPaperSize(PaperSizes paper_size)
        {
            switch (paper_size)
            {
                case PaperSizes.None:
                    return "(none)";

                // ANSI sizes
                case PaperSizes.LegalPaper:
                    return "Legal";

                case PaperSizes.LetterPaper:
                    return "Letter";

                case PaperSizes.ExecutivePaper:
                    return "Executive";

                case PaperSizes.LedgerPaper:
                    return "Ledger";

                case PaperSizes.Statement:
                    return "Statement";
                // ISO sizes
                case PaperSizes.A0:
                    return "A0";

                case PaperSizes.A1:
                    return "A1";

                case PaperSizes.A2:
                    return "A2";

                case PaperSizes.A3:
                    return "A3";

                case PaperSizes.A4:
                    return "A4";

                case PaperSizes.A5:
                    return "A5";

                case PaperSizes.A6:
                    return "A6";

                case PaperSizes.A7:
                    return "A7";

                case PaperSizes.B0:
                    return "B0";

                case PaperSizes.B1:
                    return "B1";

                case PaperSizes.B2:
                    return "B2";

                case PaperSizes.B3:
                    return "B3";

                case PaperSizes.B4:
                    return "B4";

                case PaperSizes.B5:
                    return "B5";
                // American ANSI sizes
                case PaperSizes.ANSIC:
                    return "ANSI C";

                case PaperSizes.ANSID:
                    return "ANSI D";

                case PaperSizes.ANSIE:
                    return "ANSI E";
                // Architectural sizes
                case PaperSizes.EngCArchSheet:
                    return "ARCH A";

                case PaperSizes.EngDArchSheet:
                    return "ARCH B";

                case PaperSizes.EngEArchSheet:
                    return "ARCH C";

                case PaperSizes.EngAArchSheet:
                    return "ARCH D";

                case PaperSizes.EngBArchSheet:
                    return "ARCH E";

                case PaperSizes.EngE1ArchSheet:
                    return "ARCH E1";

                default:
                    // An unlisted size is logged and shown as none, so saving the dialog unchanged
                    // writes the size that name maps back to.
                    _logger.LogWarning($"Can not retrieve the name for paper_size '{paper_size}'");
                    return "(none)";
            }
        }

        #endregion 'Public' Functions

        #region Dispose & InitializeComponent

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes components, which owns Form_ToolTip, before the base form disposes its
            // controls.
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BarcodeSettings_Form));
            BarcodeSettings_TabControl = new TabControl();
            Identification_Tab = new TabPage();
            Identification_GroupBox = new GroupBox();
            Identification_TableLayoutPanel = new TableLayoutPanel();
            Type_FlowLayoutPanel = new FlowLayoutPanel();
            IdentificationType_Label = new Label();
            BarcodeTypes_TextBox = new TextBox();
            SelectTypes_Button = new Button();
            IdentificationSettings_TableLayoutPanel = new TableLayoutPanel();
            SkipPagesLargerThan_Label = new Label();
            ScanDistance_Label = new Label();
            IdentificationStartsWith_Label = new Label();
            IdentificationStartsWith_TextBox = new TextBox();
            IdentificationRestarts_Checkbox = new CheckBox();
            IdentificationNextBatchID_Label = new Label();
            IdentificationFixedPageCount_Label = new Label();
            IdentificationEndsWith_Label = new Label();
            IdentificationWeighting_TextBox = new TextBox();
            IdentificationModulo_Label = new Label();
            IdentificationWeighting_Label = new Label();
            IdentificationModulo_TextBox = new TextBox();
            IdentificationFixedPageCount_TextBox = new TextBox();
            IdentificationNextBatchID_TextBox = new TextBox();
            IdentificationMinLength_TextBox = new TextBox();
            IdentificationMinLength_Label = new Label();
            IdentificationMaxLength_TextBox = new TextBox();
            IdentificationMaxLength_Label = new Label();
            AutoRepairImage_CheckBox = new CheckBox();
            ScanDistance_UpDown = new NumericUpDown();
            SkipPagesLargerThan_ComboBox = new ComboBox();
            IgnoreMissingCode39StartStop_CheckBox = new CheckBox();
            Location_TextBox = new Label();
            Location_ComboBox = new ComboBox();
            Extraction_Tab = new TabPage();
            Extraction_GroupBox = new GroupBox();
            Extractions_TableLayoutPanel = new TableLayoutPanel();
            ExtractionBarcodeValue1_GroupBox = new GroupBox();
            BarcodeValue1_TableLayoutPanel = new TableLayoutPanel();
            ExtractionSubFolderName1_CheckBox = new CheckBox();
            ExtractionFilenameValue1_CheckBox = new CheckBox();
            ExtractionColumnMaskEnd1_TextBox = new TextBox();
            ExtractionColumnMask1_CheckBox = new CheckBox();
            ExtractionColumnMaskStart1_TextBox = new TextBox();
            ExtractionBarcodeValue2_GroupBox = new GroupBox();
            BarcodeValue2_TableLayoutPanel = new TableLayoutPanel();
            ExtractionSubFolderName2_CheckBox = new CheckBox();
            ExtractionFilenameValue2_CheckBox = new CheckBox();
            ExtractionColumnMaskEnd2_TextBox = new TextBox();
            ExtractionColumnMask2_CheckBox = new CheckBox();
            ExtractionColumnMaskStart2_TextBox = new TextBox();
            Exceptions_Tab = new TabPage();
            Exceptions_GroupBox = new GroupBox();
            Exceptions_TableLayoutPanel = new TableLayoutPanel();
            ExceptionsRouteExceptionsFolder_CheckBox = new CheckBox();
            ExceptionsWarnIfMissingFromStart_CheckBox = new CheckBox();
            ExceptionsEmailAddress_TextBox = new TextBox();
            RouteImportFolder_FlowLayoutPanel = new FlowLayoutPanel();
            ExceptionsRouteExceptionsFolder_TextBox = new TextBox();
            ExceptionsRouteExceptionsFolder_Button = new Button();
            ExceptionsEmailMessages_CheckBox = new CheckBox();
            ExceptionsDisplayMessages_CheckBox = new CheckBox();
            RouteImportFolderExceptions_CheckBox = new CheckBox();
            RouteImportFileExceptions_CheckBox = new CheckBox();
            RouteScanExceptions_CheckBox = new CheckBox();
            RouteExceptionDocuments_CheckBox = new CheckBox();
            Cancel_Button = new Button();
            OK_Button = new Button();
            EnabledForEvaluation_Label = new Label();
            Form_ToolTip = new ToolTip(components);
            Buttons_FlowLayoutPanel = new FlowLayoutPanel();
            Main_TableLayoutPanel = new TableLayoutPanel();
            BarcodeSettings_TabControl.SuspendLayout();
            Identification_Tab.SuspendLayout();
            Identification_GroupBox.SuspendLayout();
            Identification_TableLayoutPanel.SuspendLayout();
            Type_FlowLayoutPanel.SuspendLayout();
            IdentificationSettings_TableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)ScanDistance_UpDown).BeginInit();
            Extraction_Tab.SuspendLayout();
            Extraction_GroupBox.SuspendLayout();
            Extractions_TableLayoutPanel.SuspendLayout();
            ExtractionBarcodeValue1_GroupBox.SuspendLayout();
            BarcodeValue1_TableLayoutPanel.SuspendLayout();
            ExtractionBarcodeValue2_GroupBox.SuspendLayout();
            BarcodeValue2_TableLayoutPanel.SuspendLayout();
            Exceptions_Tab.SuspendLayout();
            Exceptions_GroupBox.SuspendLayout();
            Exceptions_TableLayoutPanel.SuspendLayout();
            RouteImportFolder_FlowLayoutPanel.SuspendLayout();
            Buttons_FlowLayoutPanel.SuspendLayout();
            Main_TableLayoutPanel.SuspendLayout();
            SuspendLayout();
            // 
            // BarcodeSettings_TabControl
            // 
            BarcodeSettings_TabControl.Controls.Add(Identification_Tab);
            BarcodeSettings_TabControl.Controls.Add(Extraction_Tab);
            BarcodeSettings_TabControl.Controls.Add(Exceptions_Tab);
            BarcodeSettings_TabControl.Dock = DockStyle.Fill;
            BarcodeSettings_TabControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            BarcodeSettings_TabControl.Location = new System.Drawing.Point(3, 3);
            BarcodeSettings_TabControl.Name = "BarcodeSettings_TabControl";
            BarcodeSettings_TabControl.SelectedIndex = 0;
            BarcodeSettings_TabControl.Size = new System.Drawing.Size(478, 513);
            BarcodeSettings_TabControl.TabIndex = 0;
            Form_ToolTip.SetToolTip(BarcodeSettings_TabControl, "Choose a tab to view/edit");
            // 
            // Identification_Tab
            // 
            Identification_Tab.Controls.Add(Identification_GroupBox);
            Identification_Tab.Location = new System.Drawing.Point(4, 24);
            Identification_Tab.Name = "Identification_Tab";
            Identification_Tab.Padding = new Padding(3);
            Identification_Tab.Size = new System.Drawing.Size(470, 485);
            Identification_Tab.TabIndex = 0;
            Identification_Tab.Text = "Identification";
            Identification_Tab.UseVisualStyleBackColor = true;
            // 
            // Identification_GroupBox
            // 
            Identification_GroupBox.Controls.Add(Identification_TableLayoutPanel);
            Identification_GroupBox.Dock = DockStyle.Fill;
            Identification_GroupBox.Location = new System.Drawing.Point(3, 3);
            Identification_GroupBox.Name = "Identification_GroupBox";
            Identification_GroupBox.Size = new System.Drawing.Size(464, 479);
            Identification_GroupBox.TabIndex = 0;
            Identification_GroupBox.TabStop = false;
            Identification_GroupBox.Text = "Identification settings";
            // 
            // Identification_TableLayoutPanel
            // 
            Identification_TableLayoutPanel.AutoSize = true;
            Identification_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Identification_TableLayoutPanel.ColumnCount = 1;
            Identification_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            Identification_TableLayoutPanel.Controls.Add(Type_FlowLayoutPanel, 0, 0);
            Identification_TableLayoutPanel.Controls.Add(IdentificationSettings_TableLayoutPanel, 0, 2);
            Identification_TableLayoutPanel.Dock = DockStyle.Fill;
            Identification_TableLayoutPanel.Location = new System.Drawing.Point(3, 17);
            Identification_TableLayoutPanel.Name = "Identification_TableLayoutPanel";
            Identification_TableLayoutPanel.RowCount = 3;
            Identification_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Identification_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Identification_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Identification_TableLayoutPanel.Size = new System.Drawing.Size(458, 459);
            Identification_TableLayoutPanel.TabIndex = 22;
            // 
            // Type_FlowLayoutPanel
            // 
            Type_FlowLayoutPanel.AutoSize = true;
            Type_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Type_FlowLayoutPanel.Controls.Add(IdentificationType_Label);
            Type_FlowLayoutPanel.Controls.Add(BarcodeTypes_TextBox);
            Type_FlowLayoutPanel.Controls.Add(SelectTypes_Button);
            Type_FlowLayoutPanel.Dock = DockStyle.Fill;
            Type_FlowLayoutPanel.Location = new System.Drawing.Point(3, 3);
            Type_FlowLayoutPanel.Name = "Type_FlowLayoutPanel";
            Type_FlowLayoutPanel.Size = new System.Drawing.Size(452, 31);
            Type_FlowLayoutPanel.TabIndex = 20;
            // 
            // IdentificationType_Label
            // 
            IdentificationType_Label.Anchor = AnchorStyles.Left;
            IdentificationType_Label.AutoSize = true;
            IdentificationType_Label.Location = new System.Drawing.Point(3, 8);
            IdentificationType_Label.Name = "IdentificationType_Label";
            IdentificationType_Label.Size = new System.Drawing.Size(39, 15);
            IdentificationType_Label.TabIndex = 0;
            IdentificationType_Label.Text = "Types";
            // 
            // BarcodeTypes_TextBox
            // 
            BarcodeTypes_TextBox.Location = new System.Drawing.Point(48, 5);
            BarcodeTypes_TextBox.Margin = new Padding(3, 5, 3, 3);
            BarcodeTypes_TextBox.Name = "BarcodeTypes_TextBox";
            BarcodeTypes_TextBox.ReadOnly = true;
            BarcodeTypes_TextBox.Size = new System.Drawing.Size(270, 21);
            BarcodeTypes_TextBox.TabIndex = 1;
            // 
            // SelectTypes_Button
            // 
            SelectTypes_Button.Anchor = AnchorStyles.Left;
            SelectTypes_Button.AutoSize = true;
            SelectTypes_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            SelectTypes_Button.Location = new System.Drawing.Point(321, 3);
            SelectTypes_Button.Margin = new Padding(0, 3, 3, 3);
            SelectTypes_Button.MinimumSize = new System.Drawing.Size(30, 21);
            SelectTypes_Button.Name = "SelectTypes_Button";
            SelectTypes_Button.Size = new System.Drawing.Size(30, 25);
            SelectTypes_Button.TabIndex = 6;
            SelectTypes_Button.Text = "...";
            Form_ToolTip.SetToolTip(SelectTypes_Button, "Select the barcode types to search for");
            SelectTypes_Button.UseVisualStyleBackColor = true;
            SelectTypes_Button.Click += SelectTypes_Button_Click;
            // 
            // IdentificationSettings_TableLayoutPanel
            // 
            IdentificationSettings_TableLayoutPanel.AutoSize = true;
            IdentificationSettings_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            IdentificationSettings_TableLayoutPanel.ColumnCount = 5;
            IdentificationSettings_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            IdentificationSettings_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            IdentificationSettings_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            IdentificationSettings_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            IdentificationSettings_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            IdentificationSettings_TableLayoutPanel.Controls.Add(SkipPagesLargerThan_Label, 0, 11);
            IdentificationSettings_TableLayoutPanel.Controls.Add(ScanDistance_Label, 0, 6);
            IdentificationSettings_TableLayoutPanel.Controls.Add(IdentificationStartsWith_Label, 0, 1);
            IdentificationSettings_TableLayoutPanel.Controls.Add(IdentificationStartsWith_TextBox, 1, 1);
            IdentificationSettings_TableLayoutPanel.Controls.Add(IdentificationRestarts_Checkbox, 0, 9);
            IdentificationSettings_TableLayoutPanel.Controls.Add(IdentificationNextBatchID_Label, 0, 8);
            IdentificationSettings_TableLayoutPanel.Controls.Add(IdentificationFixedPageCount_Label, 0, 7);
            IdentificationSettings_TableLayoutPanel.Controls.Add(IdentificationEndsWith_Label, 0, 3);
            IdentificationSettings_TableLayoutPanel.Controls.Add(IdentificationWeighting_TextBox, 2, 4);
            IdentificationSettings_TableLayoutPanel.Controls.Add(IdentificationModulo_Label, 1, 3);
            IdentificationSettings_TableLayoutPanel.Controls.Add(IdentificationWeighting_Label, 1, 4);
            IdentificationSettings_TableLayoutPanel.Controls.Add(IdentificationModulo_TextBox, 2, 3);
            IdentificationSettings_TableLayoutPanel.Controls.Add(IdentificationFixedPageCount_TextBox, 2, 7);
            IdentificationSettings_TableLayoutPanel.Controls.Add(IdentificationNextBatchID_TextBox, 2, 8);
            IdentificationSettings_TableLayoutPanel.Controls.Add(IdentificationMinLength_TextBox, 4, 1);
            IdentificationSettings_TableLayoutPanel.Controls.Add(IdentificationMinLength_Label, 3, 1);
            IdentificationSettings_TableLayoutPanel.Controls.Add(IdentificationMaxLength_TextBox, 4, 2);
            IdentificationSettings_TableLayoutPanel.Controls.Add(IdentificationMaxLength_Label, 3, 2);
            IdentificationSettings_TableLayoutPanel.Controls.Add(AutoRepairImage_CheckBox, 0, 10);
            IdentificationSettings_TableLayoutPanel.Controls.Add(ScanDistance_UpDown, 2, 6);
            IdentificationSettings_TableLayoutPanel.Controls.Add(SkipPagesLargerThan_ComboBox, 2, 11);
            IdentificationSettings_TableLayoutPanel.Controls.Add(IgnoreMissingCode39StartStop_CheckBox, 0, 5);
            IdentificationSettings_TableLayoutPanel.Controls.Add(Location_TextBox, 0, 0);
            IdentificationSettings_TableLayoutPanel.Controls.Add(Location_ComboBox, 1, 0);
            IdentificationSettings_TableLayoutPanel.Dock = DockStyle.Fill;
            IdentificationSettings_TableLayoutPanel.Location = new System.Drawing.Point(3, 40);
            IdentificationSettings_TableLayoutPanel.Name = "IdentificationSettings_TableLayoutPanel";
            IdentificationSettings_TableLayoutPanel.RowCount = 12;
            IdentificationSettings_TableLayoutPanel.RowStyles.Add(new RowStyle());
            IdentificationSettings_TableLayoutPanel.RowStyles.Add(new RowStyle());
            IdentificationSettings_TableLayoutPanel.RowStyles.Add(new RowStyle());
            IdentificationSettings_TableLayoutPanel.RowStyles.Add(new RowStyle());
            IdentificationSettings_TableLayoutPanel.RowStyles.Add(new RowStyle());
            IdentificationSettings_TableLayoutPanel.RowStyles.Add(new RowStyle());
            IdentificationSettings_TableLayoutPanel.RowStyles.Add(new RowStyle());
            IdentificationSettings_TableLayoutPanel.RowStyles.Add(new RowStyle());
            IdentificationSettings_TableLayoutPanel.RowStyles.Add(new RowStyle());
            IdentificationSettings_TableLayoutPanel.RowStyles.Add(new RowStyle());
            IdentificationSettings_TableLayoutPanel.RowStyles.Add(new RowStyle());
            IdentificationSettings_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            IdentificationSettings_TableLayoutPanel.Size = new System.Drawing.Size(452, 416);
            IdentificationSettings_TableLayoutPanel.TabIndex = 21;
            // 
            // SkipPagesLargerThan_Label
            // 
            SkipPagesLargerThan_Label.AutoSize = true;
            IdentificationSettings_TableLayoutPanel.SetColumnSpan(SkipPagesLargerThan_Label, 2);
            SkipPagesLargerThan_Label.Location = new System.Drawing.Point(3, 299);
            SkipPagesLargerThan_Label.Margin = new Padding(3, 6, 3, 0);
            SkipPagesLargerThan_Label.Name = "SkipPagesLargerThan_Label";
            SkipPagesLargerThan_Label.Size = new System.Drawing.Size(130, 15);
            SkipPagesLargerThan_Label.TabIndex = 23;
            SkipPagesLargerThan_Label.Text = "Skip pages larger than";
            // 
            // ScanDistance_Label
            // 
            ScanDistance_Label.Anchor = AnchorStyles.Left;
            ScanDistance_Label.AutoSize = true;
            IdentificationSettings_TableLayoutPanel.SetColumnSpan(ScanDistance_Label, 2);
            ScanDistance_Label.Location = new System.Drawing.Point(3, 168);
            ScanDistance_Label.Name = "ScanDistance_Label";
            ScanDistance_Label.Size = new System.Drawing.Size(86, 15);
            ScanDistance_Label.TabIndex = 21;
            ScanDistance_Label.Text = "Scan Distance";
            // 
            // IdentificationStartsWith_Label
            // 
            IdentificationStartsWith_Label.Anchor = AnchorStyles.Left;
            IdentificationStartsWith_Label.AutoSize = true;
            IdentificationStartsWith_Label.Location = new System.Drawing.Point(3, 35);
            IdentificationStartsWith_Label.Name = "IdentificationStartsWith_Label";
            IdentificationStartsWith_Label.Size = new System.Drawing.Size(63, 15);
            IdentificationStartsWith_Label.TabIndex = 3;
            IdentificationStartsWith_Label.Text = "Starts with";
            // 
            // IdentificationStartsWith_TextBox
            // 
            IdentificationStartsWith_TextBox.Anchor = AnchorStyles.Left;
            IdentificationSettings_TableLayoutPanel.SetColumnSpan(IdentificationStartsWith_TextBox, 2);
            IdentificationStartsWith_TextBox.Location = new System.Drawing.Point(72, 32);
            IdentificationStartsWith_TextBox.Name = "IdentificationStartsWith_TextBox";
            IdentificationStartsWith_TextBox.Size = new System.Drawing.Size(125, 21);
            IdentificationStartsWith_TextBox.TabIndex = 9;
            Form_ToolTip.SetToolTip(IdentificationStartsWith_TextBox, resources.GetString("IdentificationStartsWith_TextBox.ToolTip"));
            // 
            // IdentificationRestarts_Checkbox
            // 
            IdentificationRestarts_Checkbox.AutoSize = true;
            IdentificationSettings_TableLayoutPanel.SetColumnSpan(IdentificationRestarts_Checkbox, 4);
            IdentificationRestarts_Checkbox.Location = new System.Drawing.Point(3, 246);
            IdentificationRestarts_Checkbox.Name = "IdentificationRestarts_Checkbox";
            IdentificationRestarts_Checkbox.Size = new System.Drawing.Size(254, 19);
            IdentificationRestarts_Checkbox.TabIndex = 17;
            IdentificationRestarts_Checkbox.Text = "Restarts BatchDocID when value changes";
            Form_ToolTip.SetToolTip(IdentificationRestarts_Checkbox, "Resets the Batch Document ID when the barcode value changes");
            IdentificationRestarts_Checkbox.UseVisualStyleBackColor = true;
            // 
            // IdentificationNextBatchID_Label
            // 
            IdentificationNextBatchID_Label.Anchor = AnchorStyles.Left;
            IdentificationNextBatchID_Label.AutoSize = true;
            IdentificationSettings_TableLayoutPanel.SetColumnSpan(IdentificationNextBatchID_Label, 2);
            IdentificationNextBatchID_Label.Location = new System.Drawing.Point(3, 222);
            IdentificationNextBatchID_Label.Name = "IdentificationNextBatchID_Label";
            IdentificationNextBatchID_Label.Size = new System.Drawing.Size(138, 15);
            IdentificationNextBatchID_Label.TabIndex = 5;
            IdentificationNextBatchID_Label.Text = "Next batch document ID";
            // 
            // IdentificationFixedPageCount_Label
            // 
            IdentificationFixedPageCount_Label.Anchor = AnchorStyles.Left;
            IdentificationFixedPageCount_Label.AutoSize = true;
            IdentificationSettings_TableLayoutPanel.SetColumnSpan(IdentificationFixedPageCount_Label, 2);
            IdentificationFixedPageCount_Label.Location = new System.Drawing.Point(3, 195);
            IdentificationFixedPageCount_Label.Name = "IdentificationFixedPageCount_Label";
            IdentificationFixedPageCount_Label.Size = new System.Drawing.Size(101, 15);
            IdentificationFixedPageCount_Label.TabIndex = 6;
            IdentificationFixedPageCount_Label.Text = "Fixed page count";
            // 
            // IdentificationEndsWith_Label
            // 
            IdentificationEndsWith_Label.Anchor = AnchorStyles.Left;
            IdentificationEndsWith_Label.AutoSize = true;
            IdentificationEndsWith_Label.Location = new System.Drawing.Point(3, 89);
            IdentificationEndsWith_Label.Name = "IdentificationEndsWith_Label";
            IdentificationEndsWith_Label.Size = new System.Drawing.Size(60, 15);
            IdentificationEndsWith_Label.TabIndex = 10;
            IdentificationEndsWith_Label.Text = "Ends with";
            // 
            // IdentificationWeighting_TextBox
            // 
            IdentificationWeighting_TextBox.Anchor = AnchorStyles.Left;
            IdentificationSettings_TableLayoutPanel.SetColumnSpan(IdentificationWeighting_TextBox, 3);
            IdentificationWeighting_TextBox.Location = new System.Drawing.Point(147, 113);
            IdentificationWeighting_TextBox.Name = "IdentificationWeighting_TextBox";
            IdentificationWeighting_TextBox.Size = new System.Drawing.Size(170, 21);
            IdentificationWeighting_TextBox.TabIndex = 13;
            Form_ToolTip.SetToolTip(IdentificationWeighting_TextBox, "Enter the checksum Module Weighting Mask (e.g. 13131313)");
            // 
            // IdentificationModulo_Label
            // 
            IdentificationModulo_Label.Anchor = AnchorStyles.Right;
            IdentificationModulo_Label.AutoSize = true;
            IdentificationModulo_Label.Location = new System.Drawing.Point(92, 89);
            IdentificationModulo_Label.Name = "IdentificationModulo_Label";
            IdentificationModulo_Label.Size = new System.Drawing.Size(49, 15);
            IdentificationModulo_Label.TabIndex = 9;
            IdentificationModulo_Label.Text = "Modulo";
            // 
            // IdentificationWeighting_Label
            // 
            IdentificationWeighting_Label.Anchor = AnchorStyles.Right;
            IdentificationWeighting_Label.AutoSize = true;
            IdentificationWeighting_Label.Location = new System.Drawing.Point(79, 116);
            IdentificationWeighting_Label.Name = "IdentificationWeighting_Label";
            IdentificationWeighting_Label.Size = new System.Drawing.Size(62, 15);
            IdentificationWeighting_Label.TabIndex = 8;
            IdentificationWeighting_Label.Text = "Weighting";
            // 
            // IdentificationModulo_TextBox
            // 
            IdentificationModulo_TextBox.Anchor = AnchorStyles.Left;
            IdentificationModulo_TextBox.Location = new System.Drawing.Point(147, 86);
            IdentificationModulo_TextBox.Name = "IdentificationModulo_TextBox";
            IdentificationModulo_TextBox.Size = new System.Drawing.Size(42, 21);
            IdentificationModulo_TextBox.TabIndex = 12;
            IdentificationModulo_TextBox.TextAlign = HorizontalAlignment.Center;
            Form_ToolTip.SetToolTip(IdentificationModulo_TextBox, "Enter the Modulo base value (e.g. 10)");
            // 
            // IdentificationFixedPageCount_TextBox
            // 
            IdentificationFixedPageCount_TextBox.Anchor = AnchorStyles.Left;
            IdentificationFixedPageCount_TextBox.Location = new System.Drawing.Point(147, 192);
            IdentificationFixedPageCount_TextBox.Name = "IdentificationFixedPageCount_TextBox";
            IdentificationFixedPageCount_TextBox.Size = new System.Drawing.Size(42, 21);
            IdentificationFixedPageCount_TextBox.TabIndex = 15;
            IdentificationFixedPageCount_TextBox.TextAlign = HorizontalAlignment.Center;
            Form_ToolTip.SetToolTip(IdentificationFixedPageCount_TextBox, resources.GetString("IdentificationFixedPageCount_TextBox.ToolTip"));
            IdentificationFixedPageCount_TextBox.TextChanged += IdentificationFixedPageCount_TextBox_TextChanged;
            IdentificationFixedPageCount_TextBox.KeyPress += IdentificationFixedPageCount_TextBox_KeyPress;
            // 
            // IdentificationNextBatchID_TextBox
            // 
            IdentificationNextBatchID_TextBox.Anchor = AnchorStyles.Left;
            IdentificationSettings_TableLayoutPanel.SetColumnSpan(IdentificationNextBatchID_TextBox, 2);
            IdentificationNextBatchID_TextBox.Location = new System.Drawing.Point(147, 219);
            IdentificationNextBatchID_TextBox.Name = "IdentificationNextBatchID_TextBox";
            IdentificationNextBatchID_TextBox.Size = new System.Drawing.Size(111, 21);
            IdentificationNextBatchID_TextBox.TabIndex = 16;
            Form_ToolTip.SetToolTip(IdentificationNextBatchID_TextBox, "Next Batch Document ID (e.g. 0002)");
            // 
            // IdentificationMinLength_TextBox
            // 
            IdentificationMinLength_TextBox.Anchor = AnchorStyles.Left;
            IdentificationMinLength_TextBox.Location = new System.Drawing.Point(279, 32);
            IdentificationMinLength_TextBox.Name = "IdentificationMinLength_TextBox";
            IdentificationMinLength_TextBox.Size = new System.Drawing.Size(42, 21);
            IdentificationMinLength_TextBox.TabIndex = 10;
            IdentificationMinLength_TextBox.TextAlign = HorizontalAlignment.Center;
            Form_ToolTip.SetToolTip(IdentificationMinLength_TextBox, "Enter the minimum length of the barcode (0 =  ignore)");
            IdentificationMinLength_TextBox.KeyPress += IdentificationMinLength_TextBox_KeyPress;
            // 
            // IdentificationMinLength_Label
            // 
            IdentificationMinLength_Label.Anchor = AnchorStyles.Right;
            IdentificationMinLength_Label.AutoSize = true;
            IdentificationMinLength_Label.Location = new System.Drawing.Point(208, 35);
            IdentificationMinLength_Label.Name = "IdentificationMinLength_Label";
            IdentificationMinLength_Label.Size = new System.Drawing.Size(65, 15);
            IdentificationMinLength_Label.TabIndex = 4;
            IdentificationMinLength_Label.Text = "Min length";
            // 
            // IdentificationMaxLength_TextBox
            // 
            IdentificationMaxLength_TextBox.Anchor = AnchorStyles.Left;
            IdentificationMaxLength_TextBox.Location = new System.Drawing.Point(279, 59);
            IdentificationMaxLength_TextBox.Name = "IdentificationMaxLength_TextBox";
            IdentificationMaxLength_TextBox.Size = new System.Drawing.Size(42, 21);
            IdentificationMaxLength_TextBox.TabIndex = 11;
            IdentificationMaxLength_TextBox.TextAlign = HorizontalAlignment.Center;
            Form_ToolTip.SetToolTip(IdentificationMaxLength_TextBox, "Enter the maximum length of the barcode (0 =  ignore)");
            IdentificationMaxLength_TextBox.KeyPress += IdentificationMaxLength_TextBox_KeyPress;
            // 
            // IdentificationMaxLength_Label
            // 
            IdentificationMaxLength_Label.Anchor = AnchorStyles.Right;
            IdentificationMaxLength_Label.AutoSize = true;
            IdentificationMaxLength_Label.Location = new System.Drawing.Point(205, 62);
            IdentificationMaxLength_Label.Name = "IdentificationMaxLength_Label";
            IdentificationMaxLength_Label.Size = new System.Drawing.Size(68, 15);
            IdentificationMaxLength_Label.TabIndex = 7;
            IdentificationMaxLength_Label.Text = "Max length";
            // 
            // AutoRepairImage_CheckBox
            // 
            AutoRepairImage_CheckBox.AutoSize = true;
            IdentificationSettings_TableLayoutPanel.SetColumnSpan(AutoRepairImage_CheckBox, 5);
            AutoRepairImage_CheckBox.Location = new System.Drawing.Point(3, 271);
            AutoRepairImage_CheckBox.Name = "AutoRepairImage_CheckBox";
            AutoRepairImage_CheckBox.Size = new System.Drawing.Size(243, 19);
            AutoRepairImage_CheckBox.TabIndex = 20;
            AutoRepairImage_CheckBox.Text = "Auto repair image if no barcode is found";
            Form_ToolTip.SetToolTip(AutoRepairImage_CheckBox, "Check to automatically repair the image and retry barcode detection no barcode is found");
            AutoRepairImage_CheckBox.UseVisualStyleBackColor = true;
            // 
            // ScanDistance_UpDown
            // 
            ScanDistance_UpDown.Location = new System.Drawing.Point(147, 165);
            ScanDistance_UpDown.Maximum = new decimal(new int[] { 10, 0, 0, 0 });
            ScanDistance_UpDown.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            ScanDistance_UpDown.Name = "ScanDistance_UpDown";
            ScanDistance_UpDown.Size = new System.Drawing.Size(52, 21);
            ScanDistance_UpDown.TabIndex = 22;
            Form_ToolTip.SetToolTip(ScanDistance_UpDown, "Reducing this value can help in finding barcodes which are short relative to their height (Valid values are 1 through 10 - default is 5)");
            ScanDistance_UpDown.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // SkipPagesLargerThan_ComboBox
            // 
            IdentificationSettings_TableLayoutPanel.SetColumnSpan(SkipPagesLargerThan_ComboBox, 3);
            SkipPagesLargerThan_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            SkipPagesLargerThan_ComboBox.FormattingEnabled = true;
            SkipPagesLargerThan_ComboBox.Location = new System.Drawing.Point(147, 296);
            SkipPagesLargerThan_ComboBox.Name = "SkipPagesLargerThan_ComboBox";
            SkipPagesLargerThan_ComboBox.Size = new System.Drawing.Size(197, 23);
            SkipPagesLargerThan_ComboBox.TabIndex = 24;
            Form_ToolTip.SetToolTip(SkipPagesLargerThan_ComboBox, "Skip barcode detection on larger pages");
            // 
            // IgnoreMissingCode39StartStop_CheckBox
            // 
            IgnoreMissingCode39StartStop_CheckBox.AutoSize = true;
            IdentificationSettings_TableLayoutPanel.SetColumnSpan(IgnoreMissingCode39StartStop_CheckBox, 5);
            IgnoreMissingCode39StartStop_CheckBox.Location = new System.Drawing.Point(3, 140);
            IgnoreMissingCode39StartStop_CheckBox.Name = "IgnoreMissingCode39StartStop_CheckBox";
            IgnoreMissingCode39StartStop_CheckBox.Size = new System.Drawing.Size(260, 19);
            IgnoreMissingCode39StartStop_CheckBox.TabIndex = 25;
            IgnoreMissingCode39StartStop_CheckBox.Text = "Ignore Missing Code 39 Start/Stop Patterns";
            Form_ToolTip.SetToolTip(IgnoreMissingCode39StartStop_CheckBox, resources.GetString("IgnoreMissingCode39StartStop_CheckBox.ToolTip"));
            IgnoreMissingCode39StartStop_CheckBox.UseVisualStyleBackColor = true;
            // 
            // Location_TextBox
            // 
            Location_TextBox.Anchor = AnchorStyles.Left;
            Location_TextBox.AutoSize = true;
            Location_TextBox.Location = new System.Drawing.Point(3, 7);
            Location_TextBox.Name = "Location_TextBox";
            Location_TextBox.Size = new System.Drawing.Size(54, 15);
            Location_TextBox.TabIndex = 3;
            Location_TextBox.Text = "Location";
            // 
            // Location_ComboBox
            // 
            Location_ComboBox.Anchor = AnchorStyles.Left;
            IdentificationSettings_TableLayoutPanel.SetColumnSpan(Location_ComboBox, 4);
            Location_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            Location_ComboBox.FormattingEnabled = true;
            Location_ComboBox.Location = new System.Drawing.Point(72, 3);
            Location_ComboBox.MinimumSize = new System.Drawing.Size(200, 0);
            Location_ComboBox.Name = "Location_ComboBox";
            Location_ComboBox.Size = new System.Drawing.Size(200, 23);
            Location_ComboBox.TabIndex = 26;
            // 
            // Extraction_Tab
            // 
            Extraction_Tab.Controls.Add(Extraction_GroupBox);
            Extraction_Tab.Location = new System.Drawing.Point(4, 24);
            Extraction_Tab.Name = "Extraction_Tab";
            Extraction_Tab.Padding = new Padding(3);
            Extraction_Tab.Size = new System.Drawing.Size(470, 485);
            Extraction_Tab.TabIndex = 1;
            Extraction_Tab.Text = "Extraction";
            Extraction_Tab.UseVisualStyleBackColor = true;
            // 
            // Extraction_GroupBox
            // 
            Extraction_GroupBox.Controls.Add(Extractions_TableLayoutPanel);
            Extraction_GroupBox.Dock = DockStyle.Fill;
            Extraction_GroupBox.Location = new System.Drawing.Point(3, 3);
            Extraction_GroupBox.Name = "Extraction_GroupBox";
            Extraction_GroupBox.Size = new System.Drawing.Size(464, 479);
            Extraction_GroupBox.TabIndex = 1;
            Extraction_GroupBox.TabStop = false;
            Extraction_GroupBox.Text = "Extraction settings";
            // 
            // Extractions_TableLayoutPanel
            // 
            Extractions_TableLayoutPanel.AutoSize = true;
            Extractions_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Extractions_TableLayoutPanel.ColumnCount = 1;
            Extractions_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            Extractions_TableLayoutPanel.Controls.Add(ExtractionBarcodeValue1_GroupBox, 0, 0);
            Extractions_TableLayoutPanel.Controls.Add(ExtractionBarcodeValue2_GroupBox, 0, 1);
            Extractions_TableLayoutPanel.Dock = DockStyle.Fill;
            Extractions_TableLayoutPanel.Location = new System.Drawing.Point(3, 17);
            Extractions_TableLayoutPanel.Name = "Extractions_TableLayoutPanel";
            Extractions_TableLayoutPanel.RowCount = 2;
            Extractions_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Extractions_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            Extractions_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            Extractions_TableLayoutPanel.Size = new System.Drawing.Size(458, 459);
            Extractions_TableLayoutPanel.TabIndex = 3;
            // 
            // ExtractionBarcodeValue1_GroupBox
            // 
            ExtractionBarcodeValue1_GroupBox.Controls.Add(BarcodeValue1_TableLayoutPanel);
            ExtractionBarcodeValue1_GroupBox.Dock = DockStyle.Fill;
            ExtractionBarcodeValue1_GroupBox.Location = new System.Drawing.Point(3, 3);
            ExtractionBarcodeValue1_GroupBox.Name = "ExtractionBarcodeValue1_GroupBox";
            ExtractionBarcodeValue1_GroupBox.Size = new System.Drawing.Size(452, 113);
            ExtractionBarcodeValue1_GroupBox.TabIndex = 0;
            ExtractionBarcodeValue1_GroupBox.TabStop = false;
            ExtractionBarcodeValue1_GroupBox.Text = "Barcode value #1";
            // 
            // BarcodeValue1_TableLayoutPanel
            // 
            BarcodeValue1_TableLayoutPanel.AutoSize = true;
            BarcodeValue1_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            BarcodeValue1_TableLayoutPanel.ColumnCount = 3;
            BarcodeValue1_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            BarcodeValue1_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            BarcodeValue1_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            BarcodeValue1_TableLayoutPanel.Controls.Add(ExtractionSubFolderName1_CheckBox, 0, 2);
            BarcodeValue1_TableLayoutPanel.Controls.Add(ExtractionFilenameValue1_CheckBox, 0, 1);
            BarcodeValue1_TableLayoutPanel.Controls.Add(ExtractionColumnMaskEnd1_TextBox, 2, 0);
            BarcodeValue1_TableLayoutPanel.Controls.Add(ExtractionColumnMask1_CheckBox, 0, 0);
            BarcodeValue1_TableLayoutPanel.Controls.Add(ExtractionColumnMaskStart1_TextBox, 1, 0);
            BarcodeValue1_TableLayoutPanel.Dock = DockStyle.Fill;
            BarcodeValue1_TableLayoutPanel.Location = new System.Drawing.Point(3, 17);
            BarcodeValue1_TableLayoutPanel.Name = "BarcodeValue1_TableLayoutPanel";
            BarcodeValue1_TableLayoutPanel.RowCount = 3;
            BarcodeValue1_TableLayoutPanel.RowStyles.Add(new RowStyle());
            BarcodeValue1_TableLayoutPanel.RowStyles.Add(new RowStyle());
            BarcodeValue1_TableLayoutPanel.RowStyles.Add(new RowStyle());
            BarcodeValue1_TableLayoutPanel.Size = new System.Drawing.Size(446, 93);
            BarcodeValue1_TableLayoutPanel.TabIndex = 2;
            // 
            // ExtractionSubFolderName1_CheckBox
            // 
            ExtractionSubFolderName1_CheckBox.AutoSize = true;
            BarcodeValue1_TableLayoutPanel.SetColumnSpan(ExtractionSubFolderName1_CheckBox, 3);
            ExtractionSubFolderName1_CheckBox.Location = new System.Drawing.Point(3, 55);
            ExtractionSubFolderName1_CheckBox.Name = "ExtractionSubFolderName1_CheckBox";
            ExtractionSubFolderName1_CheckBox.Size = new System.Drawing.Size(233, 19);
            ExtractionSubFolderName1_CheckBox.TabIndex = 22;
            ExtractionSubFolderName1_CheckBox.Text = "Use barcode value as subfolder name";
            Form_ToolTip.SetToolTip(ExtractionSubFolderName1_CheckBox, "Use Barcode Value as Output Folder Name");
            ExtractionSubFolderName1_CheckBox.UseVisualStyleBackColor = true;
            ExtractionSubFolderName1_CheckBox.CheckedChanged += ExtractionSubFolderName1_CheckBox_CheckedChanged;
            // 
            // ExtractionFilenameValue1_CheckBox
            // 
            ExtractionFilenameValue1_CheckBox.AutoSize = true;
            BarcodeValue1_TableLayoutPanel.SetColumnSpan(ExtractionFilenameValue1_CheckBox, 3);
            ExtractionFilenameValue1_CheckBox.Location = new System.Drawing.Point(3, 30);
            ExtractionFilenameValue1_CheckBox.Name = "ExtractionFilenameValue1_CheckBox";
            ExtractionFilenameValue1_CheckBox.Size = new System.Drawing.Size(195, 19);
            ExtractionFilenameValue1_CheckBox.TabIndex = 21;
            ExtractionFilenameValue1_CheckBox.Text = "Use barcode value as filename";
            Form_ToolTip.SetToolTip(ExtractionFilenameValue1_CheckBox, "Use Barcode Value as Output Filename");
            ExtractionFilenameValue1_CheckBox.UseVisualStyleBackColor = true;
            ExtractionFilenameValue1_CheckBox.CheckedChanged += ExtractionFilenameValue1_CheckBox_CheckedChanged;
            // 
            // ExtractionColumnMaskEnd1_TextBox
            // 
            ExtractionColumnMaskEnd1_TextBox.Enabled = false;
            ExtractionColumnMaskEnd1_TextBox.Location = new System.Drawing.Point(190, 3);
            ExtractionColumnMaskEnd1_TextBox.Name = "ExtractionColumnMaskEnd1_TextBox";
            ExtractionColumnMaskEnd1_TextBox.Size = new System.Drawing.Size(50, 21);
            ExtractionColumnMaskEnd1_TextBox.TabIndex = 20;
            ExtractionColumnMaskEnd1_TextBox.TextAlign = HorizontalAlignment.Center;
            Form_ToolTip.SetToolTip(ExtractionColumnMaskEnd1_TextBox, "Enter the mask ending column number");
            ExtractionColumnMaskEnd1_TextBox.KeyPress += ExtractionColumnMaskEnd1_TextBox_KeyPress;
            // 
            // ExtractionColumnMask1_CheckBox
            // 
            ExtractionColumnMask1_CheckBox.AutoSize = true;
            ExtractionColumnMask1_CheckBox.Location = new System.Drawing.Point(3, 3);
            ExtractionColumnMask1_CheckBox.Name = "ExtractionColumnMask1_CheckBox";
            ExtractionColumnMask1_CheckBox.Size = new System.Drawing.Size(125, 19);
            ExtractionColumnMask1_CheckBox.TabIndex = 18;
            ExtractionColumnMask1_CheckBox.Text = "Use column mask";
            Form_ToolTip.SetToolTip(ExtractionColumnMask1_CheckBox, "Use a column mask to extract part of the barcode value");
            ExtractionColumnMask1_CheckBox.UseVisualStyleBackColor = true;
            ExtractionColumnMask1_CheckBox.CheckedChanged += ExtractionColumnMask1_CheckBox_CheckedChanged;
            // 
            // ExtractionColumnMaskStart1_TextBox
            // 
            ExtractionColumnMaskStart1_TextBox.Enabled = false;
            ExtractionColumnMaskStart1_TextBox.Location = new System.Drawing.Point(134, 3);
            ExtractionColumnMaskStart1_TextBox.Name = "ExtractionColumnMaskStart1_TextBox";
            ExtractionColumnMaskStart1_TextBox.Size = new System.Drawing.Size(50, 21);
            ExtractionColumnMaskStart1_TextBox.TabIndex = 19;
            ExtractionColumnMaskStart1_TextBox.TextAlign = HorizontalAlignment.Center;
            Form_ToolTip.SetToolTip(ExtractionColumnMaskStart1_TextBox, "Enter the mask starting column number");
            ExtractionColumnMaskStart1_TextBox.KeyPress += ExtractionColumnMaskStart1_TextBox_KeyPress;
            // 
            // ExtractionBarcodeValue2_GroupBox
            // 
            ExtractionBarcodeValue2_GroupBox.Controls.Add(BarcodeValue2_TableLayoutPanel);
            ExtractionBarcodeValue2_GroupBox.Dock = DockStyle.Fill;
            ExtractionBarcodeValue2_GroupBox.Location = new System.Drawing.Point(3, 122);
            ExtractionBarcodeValue2_GroupBox.Name = "ExtractionBarcodeValue2_GroupBox";
            ExtractionBarcodeValue2_GroupBox.Size = new System.Drawing.Size(452, 334);
            ExtractionBarcodeValue2_GroupBox.TabIndex = 1;
            ExtractionBarcodeValue2_GroupBox.TabStop = false;
            ExtractionBarcodeValue2_GroupBox.Text = "Barcode value #2 (optional)";
            // 
            // BarcodeValue2_TableLayoutPanel
            // 
            BarcodeValue2_TableLayoutPanel.AutoSize = true;
            BarcodeValue2_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            BarcodeValue2_TableLayoutPanel.ColumnCount = 3;
            BarcodeValue2_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            BarcodeValue2_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            BarcodeValue2_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            BarcodeValue2_TableLayoutPanel.Controls.Add(ExtractionSubFolderName2_CheckBox, 0, 2);
            BarcodeValue2_TableLayoutPanel.Controls.Add(ExtractionFilenameValue2_CheckBox, 0, 1);
            BarcodeValue2_TableLayoutPanel.Controls.Add(ExtractionColumnMaskEnd2_TextBox, 2, 0);
            BarcodeValue2_TableLayoutPanel.Controls.Add(ExtractionColumnMask2_CheckBox, 0, 0);
            BarcodeValue2_TableLayoutPanel.Controls.Add(ExtractionColumnMaskStart2_TextBox, 1, 0);
            BarcodeValue2_TableLayoutPanel.Dock = DockStyle.Fill;
            BarcodeValue2_TableLayoutPanel.Location = new System.Drawing.Point(3, 17);
            BarcodeValue2_TableLayoutPanel.Name = "BarcodeValue2_TableLayoutPanel";
            BarcodeValue2_TableLayoutPanel.RowCount = 3;
            BarcodeValue2_TableLayoutPanel.RowStyles.Add(new RowStyle());
            BarcodeValue2_TableLayoutPanel.RowStyles.Add(new RowStyle());
            BarcodeValue2_TableLayoutPanel.RowStyles.Add(new RowStyle());
            BarcodeValue2_TableLayoutPanel.Size = new System.Drawing.Size(446, 314);
            BarcodeValue2_TableLayoutPanel.TabIndex = 2;
            // 
            // ExtractionSubFolderName2_CheckBox
            // 
            ExtractionSubFolderName2_CheckBox.AutoSize = true;
            BarcodeValue2_TableLayoutPanel.SetColumnSpan(ExtractionSubFolderName2_CheckBox, 3);
            ExtractionSubFolderName2_CheckBox.Location = new System.Drawing.Point(3, 55);
            ExtractionSubFolderName2_CheckBox.Name = "ExtractionSubFolderName2_CheckBox";
            ExtractionSubFolderName2_CheckBox.Size = new System.Drawing.Size(233, 19);
            ExtractionSubFolderName2_CheckBox.TabIndex = 27;
            ExtractionSubFolderName2_CheckBox.Text = "Use barcode value as subfolder name";
            Form_ToolTip.SetToolTip(ExtractionSubFolderName2_CheckBox, "Use Barcode Value as Output Folder Name");
            ExtractionSubFolderName2_CheckBox.UseVisualStyleBackColor = true;
            ExtractionSubFolderName2_CheckBox.CheckedChanged += ExtractionSubFolderName2_CheckBox_CheckedChanged;
            // 
            // ExtractionFilenameValue2_CheckBox
            // 
            ExtractionFilenameValue2_CheckBox.AutoSize = true;
            BarcodeValue2_TableLayoutPanel.SetColumnSpan(ExtractionFilenameValue2_CheckBox, 3);
            ExtractionFilenameValue2_CheckBox.Location = new System.Drawing.Point(3, 30);
            ExtractionFilenameValue2_CheckBox.Name = "ExtractionFilenameValue2_CheckBox";
            ExtractionFilenameValue2_CheckBox.Size = new System.Drawing.Size(195, 19);
            ExtractionFilenameValue2_CheckBox.TabIndex = 26;
            ExtractionFilenameValue2_CheckBox.Text = "Use barcode value as filename";
            Form_ToolTip.SetToolTip(ExtractionFilenameValue2_CheckBox, "Use Barcode Value as Output Filename");
            ExtractionFilenameValue2_CheckBox.UseVisualStyleBackColor = true;
            ExtractionFilenameValue2_CheckBox.CheckedChanged += ExtractionFilenameValue2_CheckBox_CheckedChanged;
            // 
            // ExtractionColumnMaskEnd2_TextBox
            // 
            ExtractionColumnMaskEnd2_TextBox.Enabled = false;
            ExtractionColumnMaskEnd2_TextBox.Location = new System.Drawing.Point(190, 3);
            ExtractionColumnMaskEnd2_TextBox.Name = "ExtractionColumnMaskEnd2_TextBox";
            ExtractionColumnMaskEnd2_TextBox.Size = new System.Drawing.Size(50, 21);
            ExtractionColumnMaskEnd2_TextBox.TabIndex = 25;
            ExtractionColumnMaskEnd2_TextBox.TextAlign = HorizontalAlignment.Center;
            Form_ToolTip.SetToolTip(ExtractionColumnMaskEnd2_TextBox, "Enter the mask ending column number");
            ExtractionColumnMaskEnd2_TextBox.KeyPress += ExtractionColumnMaskEnd2_TextBox_KeyPress;
            // 
            // ExtractionColumnMask2_CheckBox
            // 
            ExtractionColumnMask2_CheckBox.AutoSize = true;
            ExtractionColumnMask2_CheckBox.Location = new System.Drawing.Point(3, 3);
            ExtractionColumnMask2_CheckBox.Name = "ExtractionColumnMask2_CheckBox";
            ExtractionColumnMask2_CheckBox.Size = new System.Drawing.Size(125, 19);
            ExtractionColumnMask2_CheckBox.TabIndex = 23;
            ExtractionColumnMask2_CheckBox.Text = "Use column mask";
            Form_ToolTip.SetToolTip(ExtractionColumnMask2_CheckBox, "Use a column mask to extract part of the barcode value");
            ExtractionColumnMask2_CheckBox.UseVisualStyleBackColor = true;
            ExtractionColumnMask2_CheckBox.CheckedChanged += ExtractionColumnMask2_CheckBox_CheckedChanged;
            // 
            // ExtractionColumnMaskStart2_TextBox
            // 
            ExtractionColumnMaskStart2_TextBox.Enabled = false;
            ExtractionColumnMaskStart2_TextBox.Location = new System.Drawing.Point(134, 3);
            ExtractionColumnMaskStart2_TextBox.Name = "ExtractionColumnMaskStart2_TextBox";
            ExtractionColumnMaskStart2_TextBox.Size = new System.Drawing.Size(50, 21);
            ExtractionColumnMaskStart2_TextBox.TabIndex = 24;
            ExtractionColumnMaskStart2_TextBox.TextAlign = HorizontalAlignment.Center;
            Form_ToolTip.SetToolTip(ExtractionColumnMaskStart2_TextBox, "Enter the mask starting column number");
            ExtractionColumnMaskStart2_TextBox.KeyPress += ExtractionColumnMaskStart2_TextBox_KeyPress;
            // 
            // Exceptions_Tab
            // 
            Exceptions_Tab.Controls.Add(Exceptions_GroupBox);
            Exceptions_Tab.Location = new System.Drawing.Point(4, 24);
            Exceptions_Tab.Name = "Exceptions_Tab";
            Exceptions_Tab.Size = new System.Drawing.Size(470, 485);
            Exceptions_Tab.TabIndex = 2;
            Exceptions_Tab.Text = "Exceptions";
            Exceptions_Tab.UseVisualStyleBackColor = true;
            // 
            // Exceptions_GroupBox
            // 
            Exceptions_GroupBox.Controls.Add(Exceptions_TableLayoutPanel);
            Exceptions_GroupBox.Dock = DockStyle.Fill;
            Exceptions_GroupBox.Location = new System.Drawing.Point(0, 0);
            Exceptions_GroupBox.Name = "Exceptions_GroupBox";
            Exceptions_GroupBox.Size = new System.Drawing.Size(470, 485);
            Exceptions_GroupBox.TabIndex = 0;
            Exceptions_GroupBox.TabStop = false;
            Exceptions_GroupBox.Text = "Exception settings";
            // 
            // Exceptions_TableLayoutPanel
            // 
            Exceptions_TableLayoutPanel.AutoSize = true;
            Exceptions_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Exceptions_TableLayoutPanel.ColumnCount = 2;
            Exceptions_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 30F));
            Exceptions_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            Exceptions_TableLayoutPanel.Controls.Add(ExceptionsRouteExceptionsFolder_CheckBox, 0, 0);
            Exceptions_TableLayoutPanel.Controls.Add(ExceptionsWarnIfMissingFromStart_CheckBox, 0, 9);
            Exceptions_TableLayoutPanel.Controls.Add(ExceptionsEmailAddress_TextBox, 1, 8);
            Exceptions_TableLayoutPanel.Controls.Add(RouteImportFolder_FlowLayoutPanel, 1, 1);
            Exceptions_TableLayoutPanel.Controls.Add(ExceptionsEmailMessages_CheckBox, 1, 7);
            Exceptions_TableLayoutPanel.Controls.Add(ExceptionsDisplayMessages_CheckBox, 1, 6);
            Exceptions_TableLayoutPanel.Controls.Add(RouteImportFolderExceptions_CheckBox, 1, 2);
            Exceptions_TableLayoutPanel.Controls.Add(RouteImportFileExceptions_CheckBox, 1, 3);
            Exceptions_TableLayoutPanel.Controls.Add(RouteScanExceptions_CheckBox, 1, 4);
            Exceptions_TableLayoutPanel.Controls.Add(RouteExceptionDocuments_CheckBox, 1, 5);
            Exceptions_TableLayoutPanel.Dock = DockStyle.Fill;
            Exceptions_TableLayoutPanel.Location = new System.Drawing.Point(3, 17);
            Exceptions_TableLayoutPanel.Name = "Exceptions_TableLayoutPanel";
            Exceptions_TableLayoutPanel.RowCount = 10;
            Exceptions_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Exceptions_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Exceptions_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Exceptions_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Exceptions_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Exceptions_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Exceptions_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Exceptions_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Exceptions_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Exceptions_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Exceptions_TableLayoutPanel.Size = new System.Drawing.Size(464, 465);
            Exceptions_TableLayoutPanel.TabIndex = 37;
            // 
            // ExceptionsRouteExceptionsFolder_CheckBox
            // 
            ExceptionsRouteExceptionsFolder_CheckBox.AutoSize = true;
            Exceptions_TableLayoutPanel.SetColumnSpan(ExceptionsRouteExceptionsFolder_CheckBox, 2);
            ExceptionsRouteExceptionsFolder_CheckBox.Location = new System.Drawing.Point(3, 3);
            ExceptionsRouteExceptionsFolder_CheckBox.Name = "ExceptionsRouteExceptionsFolder_CheckBox";
            ExceptionsRouteExceptionsFolder_CheckBox.Size = new System.Drawing.Size(182, 19);
            ExceptionsRouteExceptionsFolder_CheckBox.TabIndex = 30;
            ExceptionsRouteExceptionsFolder_CheckBox.Text = "Route barcode exceptions to";
            Form_ToolTip.SetToolTip(ExceptionsRouteExceptionsFolder_CheckBox, "Enable the routing of barcode exceptions to a specific directory");
            ExceptionsRouteExceptionsFolder_CheckBox.UseVisualStyleBackColor = true;
            ExceptionsRouteExceptionsFolder_CheckBox.CheckedChanged += ExceptionsRouteExceptionsFolder_CheckBox_CheckedChanged;
            // 
            // ExceptionsWarnIfMissingFromStart_CheckBox
            // 
            ExceptionsWarnIfMissingFromStart_CheckBox.AutoSize = true;
            Exceptions_TableLayoutPanel.SetColumnSpan(ExceptionsWarnIfMissingFromStart_CheckBox, 2);
            ExceptionsWarnIfMissingFromStart_CheckBox.Location = new System.Drawing.Point(3, 240);
            ExceptionsWarnIfMissingFromStart_CheckBox.Name = "ExceptionsWarnIfMissingFromStart_CheckBox";
            ExceptionsWarnIfMissingFromStart_CheckBox.Size = new System.Drawing.Size(257, 19);
            ExceptionsWarnIfMissingFromStart_CheckBox.TabIndex = 36;
            ExceptionsWarnIfMissingFromStart_CheckBox.Text = "Warn if barcode is missing from batch start";
            Form_ToolTip.SetToolTip(ExceptionsWarnIfMissingFromStart_CheckBox, "Warn If Barcode Is Missing From Batch Start");
            ExceptionsWarnIfMissingFromStart_CheckBox.UseVisualStyleBackColor = true;
            // 
            // ExceptionsEmailAddress_TextBox
            // 
            ExceptionsEmailAddress_TextBox.Enabled = false;
            ExceptionsEmailAddress_TextBox.Location = new System.Drawing.Point(60, 213);
            ExceptionsEmailAddress_TextBox.Margin = new Padding(30, 3, 3, 3);
            ExceptionsEmailAddress_TextBox.Name = "ExceptionsEmailAddress_TextBox";
            ExceptionsEmailAddress_TextBox.Size = new System.Drawing.Size(267, 21);
            ExceptionsEmailAddress_TextBox.TabIndex = 35;
            Form_ToolTip.SetToolTip(ExceptionsEmailAddress_TextBox, "Enter in format someone@somewhere.com;someoneelese@somewhere_else.com and so on");
            ExceptionsEmailAddress_TextBox.KeyPress += ExceptionsEmailAddress_TextBox_KeyPress;
            // 
            // RouteImportFolder_FlowLayoutPanel
            // 
            RouteImportFolder_FlowLayoutPanel.AutoSize = true;
            RouteImportFolder_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            RouteImportFolder_FlowLayoutPanel.Controls.Add(ExceptionsRouteExceptionsFolder_TextBox);
            RouteImportFolder_FlowLayoutPanel.Controls.Add(ExceptionsRouteExceptionsFolder_Button);
            RouteImportFolder_FlowLayoutPanel.Dock = DockStyle.Fill;
            RouteImportFolder_FlowLayoutPanel.Location = new System.Drawing.Point(33, 28);
            RouteImportFolder_FlowLayoutPanel.Name = "RouteImportFolder_FlowLayoutPanel";
            RouteImportFolder_FlowLayoutPanel.Size = new System.Drawing.Size(428, 29);
            RouteImportFolder_FlowLayoutPanel.TabIndex = 31;
            // 
            // ExceptionsRouteExceptionsFolder_TextBox
            // 
            ExceptionsRouteExceptionsFolder_TextBox.Anchor = AnchorStyles.Left;
            ExceptionsRouteExceptionsFolder_TextBox.Enabled = false;
            ExceptionsRouteExceptionsFolder_TextBox.Location = new System.Drawing.Point(3, 4);
            ExceptionsRouteExceptionsFolder_TextBox.Name = "ExceptionsRouteExceptionsFolder_TextBox";
            ExceptionsRouteExceptionsFolder_TextBox.Size = new System.Drawing.Size(254, 21);
            ExceptionsRouteExceptionsFolder_TextBox.TabIndex = 31;
            Form_ToolTip.SetToolTip(ExceptionsRouteExceptionsFolder_TextBox, "Barcode exceptions directory");
            // 
            // ExceptionsRouteExceptionsFolder_Button
            // 
            ExceptionsRouteExceptionsFolder_Button.Anchor = AnchorStyles.Left;
            ExceptionsRouteExceptionsFolder_Button.Enabled = false;
            ExceptionsRouteExceptionsFolder_Button.Location = new System.Drawing.Point(260, 3);
            ExceptionsRouteExceptionsFolder_Button.Margin = new Padding(0, 3, 3, 3);
            ExceptionsRouteExceptionsFolder_Button.Name = "ExceptionsRouteExceptionsFolder_Button";
            ExceptionsRouteExceptionsFolder_Button.Size = new System.Drawing.Size(33, 23);
            ExceptionsRouteExceptionsFolder_Button.TabIndex = 32;
            ExceptionsRouteExceptionsFolder_Button.Text = "...";
            Form_ToolTip.SetToolTip(ExceptionsRouteExceptionsFolder_Button, "Select the barcode exceptions directory");
            ExceptionsRouteExceptionsFolder_Button.UseVisualStyleBackColor = true;
            ExceptionsRouteExceptionsFolder_Button.Click += ExceptionsRouteExceptionsFolder_Button_Click;
            // 
            // ExceptionsEmailMessages_CheckBox
            // 
            ExceptionsEmailMessages_CheckBox.AutoSize = true;
            ExceptionsEmailMessages_CheckBox.Enabled = false;
            ExceptionsEmailMessages_CheckBox.Location = new System.Drawing.Point(33, 188);
            ExceptionsEmailMessages_CheckBox.Name = "ExceptionsEmailMessages_CheckBox";
            ExceptionsEmailMessages_CheckBox.Size = new System.Drawing.Size(187, 19);
            ExceptionsEmailMessages_CheckBox.TabIndex = 34;
            ExceptionsEmailMessages_CheckBox.Text = "Email exception messages to";
            Form_ToolTip.SetToolTip(ExceptionsEmailMessages_CheckBox, "Email exception messages to the following email addresses");
            ExceptionsEmailMessages_CheckBox.UseVisualStyleBackColor = true;
            ExceptionsEmailMessages_CheckBox.CheckedChanged += ExceptionsEmailMessages_CheckBox_CheckedChanged;
            // 
            // ExceptionsDisplayMessages_CheckBox
            // 
            ExceptionsDisplayMessages_CheckBox.AutoSize = true;
            ExceptionsDisplayMessages_CheckBox.Enabled = false;
            ExceptionsDisplayMessages_CheckBox.Location = new System.Drawing.Point(33, 163);
            ExceptionsDisplayMessages_CheckBox.Name = "ExceptionsDisplayMessages_CheckBox";
            ExceptionsDisplayMessages_CheckBox.Size = new System.Drawing.Size(182, 19);
            ExceptionsDisplayMessages_CheckBox.TabIndex = 33;
            ExceptionsDisplayMessages_CheckBox.Text = "Display exception messages";
            Form_ToolTip.SetToolTip(ExceptionsDisplayMessages_CheckBox, "Display barcode exception messages to the operator");
            ExceptionsDisplayMessages_CheckBox.UseVisualStyleBackColor = true;
            // 
            // RouteImportFolderExceptions_CheckBox
            // 
            RouteImportFolderExceptions_CheckBox.AutoSize = true;
            RouteImportFolderExceptions_CheckBox.Enabled = false;
            RouteImportFolderExceptions_CheckBox.Location = new System.Drawing.Point(33, 63);
            RouteImportFolderExceptions_CheckBox.Name = "RouteImportFolderExceptions_CheckBox";
            RouteImportFolderExceptions_CheckBox.Size = new System.Drawing.Size(241, 19);
            RouteImportFolderExceptions_CheckBox.TabIndex = 37;
            RouteImportFolderExceptions_CheckBox.Text = "Route import folder barcode exceptions";
            Form_ToolTip.SetToolTip(RouteImportFolderExceptions_CheckBox, "Exceptions will be routed when processing documents using import folder");
            RouteImportFolderExceptions_CheckBox.UseVisualStyleBackColor = true;
            // 
            // RouteImportFileExceptions_CheckBox
            // 
            RouteImportFileExceptions_CheckBox.AutoSize = true;
            RouteImportFileExceptions_CheckBox.Enabled = false;
            RouteImportFileExceptions_CheckBox.Location = new System.Drawing.Point(33, 88);
            RouteImportFileExceptions_CheckBox.Name = "RouteImportFileExceptions_CheckBox";
            RouteImportFileExceptions_CheckBox.Size = new System.Drawing.Size(226, 19);
            RouteImportFileExceptions_CheckBox.TabIndex = 38;
            RouteImportFileExceptions_CheckBox.Text = "Route import file barcode exceptions";
            Form_ToolTip.SetToolTip(RouteImportFileExceptions_CheckBox, "Exceptions will be routed when processing documents using import file");
            RouteImportFileExceptions_CheckBox.UseVisualStyleBackColor = true;
            // 
            // RouteScanExceptions_CheckBox
            // 
            RouteScanExceptions_CheckBox.AutoSize = true;
            RouteScanExceptions_CheckBox.Enabled = false;
            RouteScanExceptions_CheckBox.Location = new System.Drawing.Point(33, 113);
            RouteScanExceptions_CheckBox.Name = "RouteScanExceptions_CheckBox";
            RouteScanExceptions_CheckBox.Size = new System.Drawing.Size(222, 19);
            RouteScanExceptions_CheckBox.TabIndex = 39;
            RouteScanExceptions_CheckBox.Text = "Route scanning barcode exceptions";
            Form_ToolTip.SetToolTip(RouteScanExceptions_CheckBox, "Exceptions will be routed when scanning");
            RouteScanExceptions_CheckBox.UseVisualStyleBackColor = true;
            // 
            // RouteExceptionDocuments_CheckBox
            // 
            RouteExceptionDocuments_CheckBox.AutoSize = true;
            RouteExceptionDocuments_CheckBox.Enabled = false;
            RouteExceptionDocuments_CheckBox.Location = new System.Drawing.Point(33, 138);
            RouteExceptionDocuments_CheckBox.Name = "RouteExceptionDocuments_CheckBox";
            RouteExceptionDocuments_CheckBox.Size = new System.Drawing.Size(255, 19);
            RouteExceptionDocuments_CheckBox.TabIndex = 40;
            RouteExceptionDocuments_CheckBox.Text = "Route only the documents with exceptions";
            Form_ToolTip.SetToolTip(RouteExceptionDocuments_CheckBox, "Route only the documents with exceptions as opposed to routing the entire batch when an exception is found");
            RouteExceptionDocuments_CheckBox.UseVisualStyleBackColor = true;
            // 
            // Cancel_Button
            // 
            Cancel_Button.AutoSize = true;
            Cancel_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Cancel_Button.DialogResult = DialogResult.Cancel;
            Cancel_Button.Location = new System.Drawing.Point(380, 3);
            Cancel_Button.MinimumSize = new System.Drawing.Size(95, 30);
            Cancel_Button.Name = "Cancel_Button";
            Cancel_Button.Size = new System.Drawing.Size(95, 30);
            Cancel_Button.TabIndex = 1;
            Cancel_Button.Text = "&Cancel";
            Form_ToolTip.SetToolTip(Cancel_Button, "Close this screen");
            Cancel_Button.UseVisualStyleBackColor = true;
            Cancel_Button.Click += Cancel_Button_Click;
            // 
            // OK_Button
            // 
            OK_Button.AutoSize = true;
            OK_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            OK_Button.Location = new System.Drawing.Point(279, 3);
            OK_Button.MinimumSize = new System.Drawing.Size(95, 30);
            OK_Button.Name = "OK_Button";
            OK_Button.Size = new System.Drawing.Size(95, 30);
            OK_Button.TabIndex = 0;
            OK_Button.Text = "&OK";
            Form_ToolTip.SetToolTip(OK_Button, "Save changes");
            OK_Button.UseVisualStyleBackColor = true;
            OK_Button.Click += OK_Button_Click;
            // 
            // EnabledForEvaluation_Label
            // 
            EnabledForEvaluation_Label.Anchor = AnchorStyles.Left;
            EnabledForEvaluation_Label.AutoSize = true;
            EnabledForEvaluation_Label.ForeColor = System.Drawing.Color.Red;
            EnabledForEvaluation_Label.Location = new System.Drawing.Point(61, 10);
            EnabledForEvaluation_Label.Margin = new Padding(3, 0, 75, 0);
            EnabledForEvaluation_Label.Name = "EnabledForEvaluation_Label";
            EnabledForEvaluation_Label.Size = new System.Drawing.Size(140, 15);
            EnabledForEvaluation_Label.TabIndex = 3;
            EnabledForEvaluation_Label.Text = "*Enabled for Evaluation*";
            EnabledForEvaluation_Label.Visible = false;
            // 
            // Buttons_FlowLayoutPanel
            // 
            Buttons_FlowLayoutPanel.AutoSize = true;
            Buttons_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Buttons_FlowLayoutPanel.Controls.Add(Cancel_Button);
            Buttons_FlowLayoutPanel.Controls.Add(OK_Button);
            Buttons_FlowLayoutPanel.Controls.Add(EnabledForEvaluation_Label);
            Buttons_FlowLayoutPanel.Dock = DockStyle.Fill;
            Buttons_FlowLayoutPanel.FlowDirection = FlowDirection.RightToLeft;
            Buttons_FlowLayoutPanel.Location = new System.Drawing.Point(3, 522);
            Buttons_FlowLayoutPanel.Name = "Buttons_FlowLayoutPanel";
            Buttons_FlowLayoutPanel.Size = new System.Drawing.Size(478, 36);
            Buttons_FlowLayoutPanel.TabIndex = 4;
            Buttons_FlowLayoutPanel.WrapContents = false;
            // 
            // Main_TableLayoutPanel
            // 
            Main_TableLayoutPanel.AutoSize = true;
            Main_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Main_TableLayoutPanel.ColumnCount = 1;
            Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            Main_TableLayoutPanel.Controls.Add(Buttons_FlowLayoutPanel, 0, 1);
            Main_TableLayoutPanel.Controls.Add(BarcodeSettings_TabControl, 0, 0);
            Main_TableLayoutPanel.Dock = DockStyle.Fill;
            Main_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
            Main_TableLayoutPanel.RowCount = 2;
            Main_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Main_TableLayoutPanel.Size = new System.Drawing.Size(484, 561);
            Main_TableLayoutPanel.TabIndex = 5;
            // 
            // BarcodeSettings_Form
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ClientSize = new System.Drawing.Size(484, 561);
            Controls.Add(Main_TableLayoutPanel);
            Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new System.Drawing.Size(500, 600);
            Name = "BarcodeSettings_Form";
            Text = "Barcode Settings";
            BarcodeSettings_TabControl.ResumeLayout(false);
            Identification_Tab.ResumeLayout(false);
            Identification_GroupBox.ResumeLayout(false);
            Identification_GroupBox.PerformLayout();
            Identification_TableLayoutPanel.ResumeLayout(false);
            Identification_TableLayoutPanel.PerformLayout();
            Type_FlowLayoutPanel.ResumeLayout(false);
            Type_FlowLayoutPanel.PerformLayout();
            IdentificationSettings_TableLayoutPanel.ResumeLayout(false);
            IdentificationSettings_TableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)ScanDistance_UpDown).EndInit();
            Extraction_Tab.ResumeLayout(false);
            Extraction_GroupBox.ResumeLayout(false);
            Extraction_GroupBox.PerformLayout();
            Extractions_TableLayoutPanel.ResumeLayout(false);
            ExtractionBarcodeValue1_GroupBox.ResumeLayout(false);
            ExtractionBarcodeValue1_GroupBox.PerformLayout();
            BarcodeValue1_TableLayoutPanel.ResumeLayout(false);
            BarcodeValue1_TableLayoutPanel.PerformLayout();
            ExtractionBarcodeValue2_GroupBox.ResumeLayout(false);
            ExtractionBarcodeValue2_GroupBox.PerformLayout();
            BarcodeValue2_TableLayoutPanel.ResumeLayout(false);
            BarcodeValue2_TableLayoutPanel.PerformLayout();
            Exceptions_Tab.ResumeLayout(false);
            Exceptions_GroupBox.ResumeLayout(false);
            Exceptions_GroupBox.PerformLayout();
            Exceptions_TableLayoutPanel.ResumeLayout(false);
            Exceptions_TableLayoutPanel.PerformLayout();
            RouteImportFolder_FlowLayoutPanel.ResumeLayout(false);
            RouteImportFolder_FlowLayoutPanel.PerformLayout();
            Buttons_FlowLayoutPanel.ResumeLayout(false);
            Buttons_FlowLayoutPanel.PerformLayout();
            Main_TableLayoutPanel.ResumeLayout(false);
            Main_TableLayoutPanel.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion Windows Form Designer generated code

        /// <summary>
        /// Created in InitializeComponent; the ToolTip is constructed with it, so Dispose releases
        /// both together.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private TabControl BarcodeSettings_TabControl;
        private TabPage Identification_Tab;
        /// <summary>
        /// Removed at runtime for routing separators.
        /// </summary>
        private TabPage Extraction_Tab;
        private GroupBox Extraction_GroupBox;
        /// <summary>
        /// Removed at runtime in every mode except Scan barcode 1 and RoutingSeparators; once
        /// removed it doesn't come back for this instance, but its controls stay reachable.
        /// </summary>
        private TabPage Exceptions_Tab;
        private GroupBox Identification_GroupBox;
        private GroupBox ExtractionBarcodeValue2_GroupBox;
        private TextBox ExtractionColumnMaskEnd2_TextBox;
        private TextBox ExtractionColumnMaskStart2_TextBox;
        private CheckBox ExtractionFilenameValue2_CheckBox;
        private CheckBox ExtractionSubFolderName2_CheckBox;
        private CheckBox ExtractionColumnMask2_CheckBox;
        private GroupBox ExtractionBarcodeValue1_GroupBox;
        private TextBox ExtractionColumnMaskEnd1_TextBox;
        private TextBox ExtractionColumnMaskStart1_TextBox;
        private CheckBox ExtractionFilenameValue1_CheckBox;
        private CheckBox ExtractionSubFolderName1_CheckBox;
        private CheckBox ExtractionColumnMask1_CheckBox;
        private GroupBox Exceptions_GroupBox;
        private CheckBox ExceptionsRouteExceptionsFolder_CheckBox;
        private CheckBox ExceptionsDisplayMessages_CheckBox;
        private CheckBox ExceptionsEmailMessages_CheckBox;
        private CheckBox ExceptionsWarnIfMissingFromStart_CheckBox;
        private Label IdentificationType_Label;
        private Button ExceptionsRouteExceptionsFolder_Button;
        private TextBox ExceptionsEmailAddress_TextBox;
        private TextBox ExceptionsRouteExceptionsFolder_TextBox;
        private Button Cancel_Button;
        private Button OK_Button;
        private TextBox IdentificationMinLength_TextBox;
        private TextBox IdentificationMaxLength_TextBox;
        private TextBox IdentificationStartsWith_TextBox;
        private Label IdentificationEndsWith_Label;
        private Label IdentificationModulo_Label;
        private Label IdentificationWeighting_Label;
        private Label IdentificationMaxLength_Label;
        private Label IdentificationFixedPageCount_Label;
        private Label IdentificationNextBatchID_Label;
        private Label IdentificationMinLength_Label;
        private Label IdentificationStartsWith_Label;
        private CheckBox IdentificationRestarts_Checkbox;
        private TextBox IdentificationNextBatchID_TextBox;
        private TextBox IdentificationFixedPageCount_TextBox;
        private TextBox IdentificationWeighting_TextBox;
        private TextBox IdentificationModulo_TextBox;
        private Label EnabledForEvaluation_Label;
        /// <summary>
        /// Besides hints on single controls, holds the form-level fixed page count legend and the
        /// full barcode type list.
        /// </summary>
        private ToolTip Form_ToolTip;
        private TableLayoutPanel IdentificationSettings_TableLayoutPanel;
        private FlowLayoutPanel Type_FlowLayoutPanel;
        private FlowLayoutPanel Buttons_FlowLayoutPanel;
        private TableLayoutPanel BarcodeValue1_TableLayoutPanel;
        private TableLayoutPanel BarcodeValue2_TableLayoutPanel;
        private TableLayoutPanel Exceptions_TableLayoutPanel;
        private FlowLayoutPanel RouteImportFolder_FlowLayoutPanel;
        private TableLayoutPanel Identification_TableLayoutPanel;
        private TableLayoutPanel Extractions_TableLayoutPanel;
        private TableLayoutPanel Main_TableLayoutPanel;
        private CheckBox RouteImportFolderExceptions_CheckBox;
        private CheckBox RouteImportFileExceptions_CheckBox;
        private CheckBox RouteScanExceptions_CheckBox;
        private CheckBox RouteExceptionDocuments_CheckBox;
        /// <summary>
        /// Read-only display of _barcodeTypes, refreshed by UpdateBarcodeTypesTextBox.
        /// </summary>
        private TextBox BarcodeTypes_TextBox;
        private Button SelectTypes_Button;
        private CheckBox AutoRepairImage_CheckBox;
        private Label ScanDistance_Label;
        /// <summary>
        /// Designer range is 1 to 10 with a start value of 1; assigning a stored value outside that
        /// range during load throws.
        /// </summary>
        private NumericUpDown ScanDistance_UpDown;
        private Label SkipPagesLargerThan_Label;
        /// <summary>
        /// Drop-down list style, so its Text is one of the filled items or empty when nothing is
        /// selected.
        /// </summary>
        private ComboBox SkipPagesLargerThan_ComboBox;
        private CheckBox IgnoreMissingCode39StartStop_CheckBox;
        /// <summary>
        /// Declared as a Label; it is the caption beside Location_ComboBox and is hidden with it
        /// for points.
        /// </summary>
        private Label Location_TextBox;
        /// <summary>
        /// Bound in SetupForm to nine search locations.
        /// </summary>
        private ComboBox Location_ComboBox;

        #endregion Dispose & InitializeComponent
    }
}
