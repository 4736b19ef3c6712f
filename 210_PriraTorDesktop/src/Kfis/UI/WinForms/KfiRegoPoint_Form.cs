/*
 * Lets the user edit one registration point of a template page and test it. ShowRegoPointEditor
 * stores its arguments in the fields below and then takes one of two paths. In the auto-test path
 * it runs SetupForm and TestPoint without showing the form, then reads the confidence back.
 * Otherwise it shows the dialog through ShowOIDialog, with SetupForm as the setup step. The event
 * handlers filter keystrokes and enable controls to match the chosen recognition type. They also
 * move AcceptButton between Refresh, Test and OK as focus changes. OK runs SaveSettings before it
 * closes the dialog.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using Microsoft.Extensions.Logging;
using Drarivan.ImagXpressSdk;

using PriraTor.Configuration.Models;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Recognition;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Desktop.Barcodes.UI.WinForms;
using PriraTor.Placeholders;
using PriraTor.Windows.WinForms.Extensions;
using PriraTor.Core.Recognition.Text;
using PriraTor.Desktop.Integrations.Connectors;

namespace PriraTor.Desktop.Kfis.UI.WinForms
{
    internal partial class KfiRegoPoint_Form : FenveTia
    {
        // ******** MEMBER CONSTANTS
        private const string RULER_CAPTION = "Ruler: W = {0} pixels H = {1} pixels";

        // ******** MEMBER VARIABLES
        private int _pageNumber = 0;
        /// <summary>
        /// Assigned only in ShowRegoPointEditor within this code, from the template page passed by
        /// the caller.
        /// </summary>
        private KfiTemplatePageConfiguration _templatePage = null;
        private KfiConfiguration _kfi = null;
        /// <summary>
        /// The point being edited; BCRSettings_Button_Click passes this same reference to the
        /// barcode settings dialog.
        /// </summary>
        private KfiPointConfiguration _point = null;
        /// <summary>
        /// Zero-based index, -1 until ShowRegoPointEditor runs; the caption adds one, so index 0
        /// shows as "Registration Point 1".
        /// </summary>
        private int _pointIndex = -1;
        /// <summary>
        /// SetupForm sets this to true, and Ruler_Button_Click flips it on each click; while it is
        /// true Dimensions_Label is hidden.
        /// </summary>
        private bool _usingRuler = false;
        private IItemProgressFactory _itemProgressFactory = null;
        /// <summary>
        /// Handed both to the barcode settings dialog and to the connector lookup handler factory
        /// in PointRecognitionFactory.
        /// </summary>
        private PlaceholderReplacer _placeholderReplacer = null;
        /// <summary>
        /// ShowRegoPointEditor turns a null argument into an empty string, so this field is never
        /// null after that call.
        /// </summary>
        private string _debugImagePath = string.Empty;
        /// <summary>
        /// Reset to false on every ShowRegoPointEditor call, so the flag is per editing session
        /// rather than per form instance.
        /// </summary>
        private bool _debugMessageHasBeenShown = false;
        /// <summary>
        /// Readonly and set only in the constructor, unlike the other fields, which change on each
        /// ShowRegoPointEditor call.
        /// </summary>
        private readonly IEventNotifier _eventNotifier;

        // ******** CONTROLS
        private IContainer components;
        private GroupBox RegistrationPoint_GroupBox;
        private TabControl RegistrationPoint_TabControl;
        private TabPage Recognition_TabPage;
        private GroupBox ZoneCriteria_GroupBox;
        private TabPage Enhancement_TabPage;
        private GroupBox ZoneEnhancement_GroupBox;
        private TableLayoutPanel ZoneEnhancementSettings_TableLayoutPanel;
        private CheckBox ThickenLines_CheckBox;
        private CheckBox ThinLines_CheckBox;
        private CheckBox Despeckle_CheckBox;
        private CheckBox Deskew_CheckBox;
        private CheckBox NegateInvert_CheckBox;
        private Label ResizeHorizontally_Label;
        private FlowLayoutPanel Enable_FlowLayoutPanel;
        private CheckBox PointEnabled_CheckBox;
        private CheckBox FormID_CheckBox;
        private FlowLayoutPanel Buttons_FlowLayoutPanel;
        private Button OK_Button;
        private Button Cancel_Button;
        private Button Test_Button;
        private TextBox ResizeHorizontally_TextBox;
        private TextBox Despeckle_TextBox;
        private Label ResizeVertically_Label;
        private TextBox ResizeVertically_TextBox;
        private GroupBox ConvertColours_GroupBox;
        private TableLayoutPanel TableLayoutPanel2;
        private Label Start_Label;
        private Label End_Label;
        private Label To_Label;
        private Button StartReset_Button;
        private Button EndReset_Button;
        private Button ToReset_Button;
        private TextBox StartRed_TextBox;
        private TextBox ToBlue_TextBox;
        private TextBox ToGreen_TextBox;
        private TextBox ToRed_TextBox;
        private TextBox EndBlue_TextBox;
        private TextBox EndGreen_TextBox;
        private TextBox EndRed_TextBox;
        private TextBox StartBlue_TextBox;
        private TextBox StartGreen_TextBox;
        private GroupBox LineRemovalSettings_GroupBox;
        private TableLayoutPanel LineRemovalSettings_TableLayoutPanel;
        private TextBox LineMaxGapWidth_TextBox;
        private TextBox LineWidth_TextBox;
        private Label LineLength_Label;
        private Label LineWidth_Label;
        private Label LineMaxGapWidth_Label;
        private TextBox LineLength_TextBox;
        private CheckBox PerformBoxLineRemoval_CheckBox;
        private TableLayoutPanel TableLayoutPanel4;
        private Label Top_Label;
        private Label Left_Label;
        private Label Bottom_Label;
        private Label Right_Label;
        private TextBox Left_TextBox;
        private TextBox Top_TextBox;
        private TextBox Bottom_TextBox;
        private TextBox Right_TextBox;
        private TableLayoutPanel TableLayoutPanel5;
        private TextBox SearchAreaPercentage_TextBox;
        private TextBox SearchText_TextBox;
        private Label SearchText_Label;
        private Label SearchAreaPercentage_Label;
        private TableLayoutPanel RecognitionSelection_TableLayoutPanel;
        private Label Language_Label;
        private Label MatchPercentage_Label;
        private TextBox MatchPercentage_TextBox;
        private Button BCRSettings_Button;
        private GroupBox TestPointResults_GroupBox;
        private TableLayoutPanel TableLayoutPanel7;
        private TextBox H_TextBox;
        private Label FoundText_Label;
        private Label Confidence_Label;
        private Label X_Label;
        private Label Y_Label;
        private Label W_Label;
        private Label H_Label;
        private TextBox X_TextBox;
        private TextBox Y_TextBox;
        private TextBox W_TextBox;
        private Label PointAfter_Label;
        private Label PointBefore_Label;
        private TextBox FoundText_TextBox;
        private TextBox Confidence_TextBox;
        private FlowLayoutPanel RefreshButton_FlowLayoutPanel;
        private Button Refresh_Button;
        private Button Ruler_Button;
        private ToolTip Form_ToolTip;
        private RadioButton UseOCRRecognition_RadioButton;
        private RadioButton UseBCRRecognition_RadioButton;
        private RadioButton UseShapeRecognition_RadioButton;
        private Label Dimensions_Label;
        private TextBox CharacterMatchPercentage_TextBox;
        private Label CharacterMatchPercentage_Label;
        private Label Warning_Label;
        private FlowLayoutPanel Rotate_FlowLayoutPanel;
        private Label Rotate_Label;
        private RadioButton Rotate0_RadioButton;
        private RadioButton Rotate90_RadioButton;
        private RadioButton Rotate180_RadioButton;
        private RadioButton Rotate270_RadioButton;
        /// <summary>
        /// Before and after views share ImagXpress_Control as their workspace; SetupForm makes that
        /// link on every setup.
        /// </summary>
        private ImageXView After_ImageXView;
        private ImageXView Before_ImageXView;
        /// <summary>
        /// Unlocked through ExternalLicensingProxy in UnlockRuntimes before SetupForm attaches the
        /// views to it.
        /// </summary>
        private ImagXpress ImagXpress_Control;
        private ListView OCRLanguages_ListView;
        private ColumnHeader LanguageName_Column;
        private TableLayoutPanel Main_TableLayoutPanel;
        private TableLayoutPanel RegistrationPoint_TableLayoutPanel;
        private TableLayoutPanel TestPointResults_TableLayoutPanel;
        private TableLayoutPanel ZoneLocationCriteria_TableLayoutPanel;
        private TableLayoutPanel Enhancement_TableLayoutPanel;
        private FlowLayoutPanel ConfidenceRequired_FlowLayoutPanel;
        private Label MinimumShapeConfidence_Label;
        private TextBox MinimumShapeConfidence_TextBox;
        private CheckBox UseSearchTextAsRegex_CheckBox;
        private CheckBox Smooth_CheckBox;
        private Label RemoveLinesCharacterRepairSize_Label;
        private Label RemoveLinesMinimumAspectRatio_Label;
        private TextBox RemoveLinesCharacterRepairSize_TextBox;
        private TextBox RemoveLinesMinimumAspectRatio_TextBox;
        private CheckBox DropoutExclusiveColourRange_CheckBox;
        private Button EditRegex_Button;
        private Button OdbcSettings_Button;
        private CheckBox UseOdbcLookup_CheckBox;
        private CheckBox EnhanceOcrLineDetection_CheckBox;

        // ******** PUBLIC
        public KfiRegoPoint_Form(PriraTor.Core.Common.AppContext app_context, IEventNotifier event_notifier, ILogger logger)
            : base(app_context, logger)
        {
            // The base class receives the app context and logger, which the handlers later use as
            // _appContext and _logger.
            _eventNotifier = event_notifier;
            InitializeComponent();
        }

        /// <summary>
        /// Each colour channel box (start, end, to) uses the same digit-only key filter with true
        /// as the third argument.
        /// </summary>
        private void StartRed_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void StartGreen_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void StartBlue_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void EndRed_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void EndGreen_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void EndBlue_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void ToRed_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void ToGreen_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void ToBlue_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void Despeckle_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void ResizeHorizontally_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void ResizeVertically_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void LineLength_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void LineWidth_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void LineMaxGapWidth_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        /// <summary>
        /// Unlike every other digit filter here, this one passes false as the third argument to
        /// AllowDigitsOnly.
        /// </summary>
        private void RemoveLinesCharacterRepairSize_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, false);
        }

        private void RemoveLinesMinimumAspectRatio_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void UseOCRRecognition_RadioButton_CheckedChanged(object sender, EventArgs e)
        {
            // The handler passes Ocr whether this button became checked or unchecked; it does not
            // read the sender's Checked state.
            EnableDisableRecognitionControls(RecognitionTypes.Ocr);
        }

        private void UseSearchTextAsRegex_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // The box is enabled only in OCR mode, so a user toggle re-applies the OCR layout.
            // That refreshes the match percentage fields and the Edit Regex button, which depend
            // on this box.
            EnableDisableRecognitionControls(RecognitionTypes.Ocr);
        }

        private void UseBCRRecognition_RadioButton_CheckedChanged(object sender, EventArgs e)
        {
            EnableDisableRecognitionControls(RecognitionTypes.Barcode);
        }

        private void UseShapeRecognition_CheckedChanged(object sender, EventArgs e)
        {
            EnableDisableRecognitionControls(RecognitionTypes.Shapes);
        }

        private void BCRSettings_Button_Click(object sender, EventArgs e)
        {
            // Opens the barcode settings dialog modally for this point, with RegoIDPoints as the
            // reason, two null arguments and 0. The using block disposes the dialog once it
            // closes.
            using (BarcodeSettings_Form rec_pnt_bcr_settings_form = new(_appContext, _logger))
                rec_pnt_bcr_settings_form.ShowDialog(this, BarcodeSettings_Form.ShowReasons.RegoIDPoints, null, null, _point, 0, _placeholderReplacer);
        }

        private void OK_Button_Click(object sender, EventArgs e)
        {
            // Settings are saved first; assigning DialogResult on a modal form closes it, so the
            // order keeps saving ahead of the close.
            SaveSettings();
            DialogResult = DialogResult.OK;
        }

        private void Top_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void Left_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void Right_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void Bottom_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void SearchAreaPercentage_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void ShapeConfidenceRequired_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void Refresh_Button_Click(object sender, EventArgs e)
        {
            // RefreshPoint runs only when IsValidPoint returns true; otherwise the click does
            // nothing here.
            if (IsValidPoint())
                RefreshPoint();
        }

        private void Ruler_Button_Click(object sender, EventArgs e)
        {
            // Swap value of _usingRuler
            _usingRuler = !_usingRuler;

            // Show/Hide on selected area information
            Dimensions_Label.Visible = !_usingRuler;

            // Reset the dimensions message
            Dimensions_Label.Text = string.Format(RULER_CAPTION, 0, 0);
        }

        private void StartReset_Button_Click(object sender, EventArgs e)
        {
            // Resetting writes "0" to all three channels of the start colour; the End and To reset
            // buttons do the same for their rows.
            StartRed_TextBox.Text = "0";
            StartBlue_TextBox.Text = "0";
            StartGreen_TextBox.Text = "0";
        }

        private void EndReset_Button_Click(object sender, EventArgs e)
        {
            EndRed_TextBox.Text = "0";
            EndBlue_TextBox.Text = "0";
            EndGreen_TextBox.Text = "0";
        }

        private void ToReset_Button_Click(object sender, EventArgs e)
        {
            ToRed_TextBox.Text = "0";
            ToBlue_TextBox.Text = "0";
            ToGreen_TextBox.Text = "0";
        }

        private void SearchText_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // A carriage return (the Enter key) in the search text box runs a test at once; other
            // keys pass through untouched.
            if (e.KeyChar == '\r')
                TestPoint();
        }

        private void Test_Button_Click(object sender, EventArgs e)
        {
            TestPoint();
        }

        private void Top_TextBox_Enter(object sender, EventArgs e)
        {
            // While a location box has focus, Enter triggers Refresh instead of OK; the matching
            // Leave handler restores OK as the accept button.
            AcceptButton = Refresh_Button;
        }

        private void Top_TextBox_Leave(object sender, EventArgs e)
        {
            AcceptButton = OK_Button;
        }

        private void Left_TextBox_Enter(object sender, EventArgs e)
        {
            AcceptButton = Refresh_Button;
        }

        private void Right_TextBox_Enter(object sender, EventArgs e)
        {
            AcceptButton = Refresh_Button;
        }

        private void Bottom_TextBox_Enter(object sender, EventArgs e)
        {
            AcceptButton = Refresh_Button;
        }

        private void SearchAreaPercentage_TextBox_Enter(object sender, EventArgs e)
        {
            AcceptButton = Refresh_Button;
        }

        private void SearchText_TextBox_Enter(object sender, EventArgs e)
        {
            // While the search text box has focus, Enter triggers the Test button rather than OK.
            AcceptButton = Test_Button;
        }

        private void Left_TextBox_Leave(object sender, EventArgs e)
        {
            AcceptButton = OK_Button;
        }

        private void Right_TextBox_Leave(object sender, EventArgs e)
        {
            AcceptButton = OK_Button;
        }

        private void Bottom_TextBox_Leave(object sender, EventArgs e)
        {
            AcceptButton = OK_Button;
        }

        private void SearchAreaPercentage_TextBox_Leave(object sender, EventArgs e)
        {
            AcceptButton = OK_Button;
        }

        private void SearchText_TextBox_Leave(object sender, EventArgs e)
        {
            AcceptButton = OK_Button;
        }

        private void Despeckle_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // The despeckle amount box is editable only while despeckling is ticked.
            Despeckle_TextBox.Enabled = Despeckle_CheckBox.Checked;
        }

        private void PerformBoxLineRemoval_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // All five line removal fields and their labels follow the single checkbox, so
            // unticking it greys out the whole group.
            LineLength_Label.Enabled = PerformBoxLineRemoval_CheckBox.Checked;
            LineLength_TextBox.Enabled = PerformBoxLineRemoval_CheckBox.Checked;

            LineWidth_Label.Enabled = PerformBoxLineRemoval_CheckBox.Checked;
            LineWidth_TextBox.Enabled = PerformBoxLineRemoval_CheckBox.Checked;

            LineMaxGapWidth_Label.Enabled = PerformBoxLineRemoval_CheckBox.Checked;
            LineMaxGapWidth_TextBox.Enabled = PerformBoxLineRemoval_CheckBox.Checked;

            RemoveLinesCharacterRepairSize_Label.Enabled = PerformBoxLineRemoval_CheckBox.Checked;
            RemoveLinesCharacterRepairSize_TextBox.Enabled = PerformBoxLineRemoval_CheckBox.Checked;

            RemoveLinesMinimumAspectRatio_Label.Enabled = PerformBoxLineRemoval_CheckBox.Checked;
            RemoveLinesMinimumAspectRatio_TextBox.Enabled = PerformBoxLineRemoval_CheckBox.Checked;
        }

        // ******** PRIVATE
        private void UnlockRuntimes()
        {
            try
            {
                // Unlocks the ImagXpress control before any image work in SetupForm.
                ExternalLicensingProxy.Instance.Unlock(ImagXpress_Control);
            }
            catch (Exception ERR)
            {
                // The failure is only logged; it is not rethrown, so SetupForm carries on with the
                // rest of the setup.
                _logger.LogError("{ex}", ERR);
            }
        }

        /// <summary>
        /// Entry point for callers. It returns OK straight away in auto-test mode, and otherwise
        /// returns whatever the shown dialog returns. test_confidence is written only in auto-test
        /// mode and is left as the caller passed it otherwise.
        /// </summary>
        internal DialogResult ShowRegoPointEditor(IWin32Window owner, int page_number, KfiConfiguration kfi, KfiTemplatePageConfiguration template_page,
            KfiPointConfiguration point, int point_index, IItemProgressFactory item_progress_factory, PlaceholderReplacer placeholder_replacer, string debug_image_path, bool auto_test_rego_point, ref int test_confidence)
        {
            _itemProgressFactory = item_progress_factory;
            _placeholderReplacer = placeholder_replacer;
            // A null debug path becomes an empty string, so later code can use the field without a
            // null check.
            _debugImagePath = debug_image_path ?? string.Empty;
            _pageNumber = page_number;
            _kfi = kfi;
            _templatePage = template_page;
            _point = point;
            _pointIndex = point_index;
            // Clears the per-session flag so that a reused form instance starts afresh.
            _debugMessageHasBeenShown = false;

            if (auto_test_rego_point)
            {
                // No dialog call receives the owner in this path, so it is stored directly before
                // setup and testing run off-screen.
                _owner = owner;
                SetupForm();
                TestPoint();
                // Reads the result back from the Confidence text box that TestPoint fills. If the
                // text is empty or not an integer, int.Parse throws FormatException and the
                // exception leaves this method.
                test_confidence = int.Parse(Confidence_TextBox.Text);
                return DialogResult.OK;
            }
            else
                return ShowOIDialog(owner, SetupForm);
        }

        private bool SetupForm()
        {
            _logger.LogTrace("Setting Up Form");
            // Unlocking comes first because the views are attached to the ImagXpress control and
            // LoadSettings runs later in this method.
            UnlockRuntimes();

            // Builds the caption from the application name and the one-based point number; for
            // example, index 2 gives "<name> - Registration Point 3".
            Text = ApplicationInstance.ApplicationInfo.ApplicationName +
                String.Format(" - Registration Point {0}", (_pointIndex + 1));

            // Clears any warning left from an earlier session of the same form instance and hides
            // the label.
            Warning_Label.Text = string.Empty;
            Warning_Label.Visible = false;

            // Starts in ruler mode, so the first Ruler click turns it off and shows "Ruler: W = 0
            // pixels H = 0 pixels".
            _usingRuler = true;
            OCRLanguages_ListView.Fill(OcrLanguageNames.OCR_LANGUAGE_NAMES, true, false);

            // Both views are attached to the shared workspace before LoadSettings is called.
            Before_ImageXView.Workspace = ImagXpress_Control;
            After_ImageXView.Workspace = ImagXpress_Control;

            LoadSettings();

            return true;
        }

        /// <summary>
        /// Builds a fresh PointRecognition on each call. A connector UI context is made from this
        /// form and the logger, and a lookup handler factory from that context and the placeholder
        /// replacer. The recognizer is built from the app context, that factory and the logger.
        /// </summary>
        private PointRecognition PointRecognitionFactory()
        {
            // Get the connector ui context
            ConnectorUIContext ui_context = WinFormsConnectorUIContextFactory.Create(this, _logger);
            var lookup_handler_factory = _appContext.ConnectorServices.CreateDataSourceLookupHandlerFactory(_placeholderReplacer, ui_context);
            return new PointRecognition(_appContext, lookup_handler_factory, _logger);
        }

        private void SetRecognitionType(RecognitionTypes recognition_type)
        {
            // For any of the three known types exactly one radio button ends up checked; any other
            // value leaves all three unchecked.
            UseOCRRecognition_RadioButton.Checked = recognition_type == RecognitionTypes.Ocr;
            UseBCRRecognition_RadioButton.Checked = recognition_type == RecognitionTypes.Barcode;
            UseShapeRecognition_RadioButton.Checked = recognition_type == RecognitionTypes.Shapes;
        }

        private void EnableDisableRecognitionControls(RecognitionTypes recognition_type)
        {
            // Exactly one of these flags is true for Ocr, Barcode or Shapes, and all three are
            // false for any other value.
            bool ocr = recognition_type == RecognitionTypes.Ocr;
            bool barcode = recognition_type == RecognitionTypes.Barcode;
            bool shapes = recognition_type == RecognitionTypes.Shapes;

            Language_Label.Enabled = ocr;
            OCRLanguages_ListView.Enabled = ocr;
            // In OCR mode the match percentage applies only to plain text; ticking the regex box
            // disables it and enables Edit Regex instead.
            MatchPercentage_Label.Enabled = ocr && !UseSearchTextAsRegex_CheckBox.Checked;
            MatchPercentage_TextBox.Enabled = ocr && !UseSearchTextAsRegex_CheckBox.Checked;
            EnhanceOcrLineDetection_CheckBox.Enabled = ocr;

            BCRSettings_Button.Enabled = barcode;

            MinimumShapeConfidence_Label.Enabled = shapes;
            MinimumShapeConfidence_TextBox.Enabled = shapes;

            // Search text is available for OCR and barcodes but not for shapes; the ODBC check
            // below can still turn it off for OCR.
            SearchText_Label.Enabled = !shapes;
            SearchText_TextBox.Enabled = !shapes;
            UseSearchTextAsRegex_CheckBox.Enabled = ocr;
            EditRegex_Button.Enabled = ocr && UseSearchTextAsRegex_CheckBox.Checked;

            UseOdbcLookup_CheckBox.Enabled = ocr;
            OdbcSettings_Button.Enabled = ocr && UseOdbcLookup_CheckBox.Checked;

            // When OCR uses an ODBC lookup, the search text controls are disabled even though they
            // were enabled just above. For example, OCR with lookup ticked leaves SearchText
            // disabled and OdbcSettings enabled.
            if (ocr && UseOdbcLookup_CheckBox.Checked)
            {
                SearchText_Label.Enabled = false;
                SearchText_TextBox.Enabled = false;
            }

            // OK is disabled at the end of every call, whatever the recognition type; nothing in
            // this method enables it again.
            OK_Button.Enabled = false;
        }
    }
}
