/*
 * Drives a barcode label dialog. It loads a named print template from the app configuration into
 * the form's controls, translates between stored barcode style indexes and the alphabetised type
 * list, and writes edited values back before saving the settings. It runs either as a standalone
 * window or as a modal dialog opened by a caller. That caller may pass a template name with value
 * and header overrides, which arms auto-printing on Shown, or annotation state by reference, which
 * is returned on OK. SetupForm must run first, and _showingBarcode brackets programmatic changes
 * so the profile combo's handler neither prompts nor reloads during them.
 */
using Drarivan.ImagXpressSdk;
using Drarivan.PrintProSdk;
using PriraTor.Collections.Extensions;
using PriraTor.Configuration;
using PriraTor.Configuration.Models;
using PriraTor.Core;
using PriraTor.Core.Barcodes;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Identity;
using PriraTor.Core.Logging;
using PriraTor.Core.Placeholders;
using PriraTor.Core.Settings;
using PriraTor.Data.Text;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Desktop.UI.WinForms.Controls;
using PriraTor.Images.Drarivan;
using PriraTor.LicensingUtility;
using PriraTor.Placeholders;
using PriraTor.WinForms.Barcodes;
using PriraTor.Windows.WinForms.Controls;
using Microsoft.Extensions.Logging;
using System.ComponentModel;
using AppContext = PriraTor.Core.Common.AppContext;
using Point = System.Drawing.Point;

namespace PriraTor.Desktop.Barcodes.UI.WinForms;

internal partial class BarcodePrinting_Form : FenveTia
{
    /// <summary>
    /// Name of the template last loaded by LoadSettings. SaveSettings writes to this template, not
    /// to whatever the profile combo currently shows.
    /// </summary>
    private string _currentBarcode = string.Empty;
    /// <summary>
    /// Barcode type details as returned by BarcodeUtil; _unsortedBarcodeTypes is derived from this
    /// array in the same order.
    /// </summary>
    private PrintableBarcode[] _supportedBarcodeTypes;
    /// <summary>
    /// Type names in their original order. A template's stored BarcodeStyle is an index into this
    /// array.
    /// </summary>
    private string[] _unsortedBarcodeTypes = [];
    /// <summary>
    /// The same names in natural, case-insensitive order, which is the order shown in
    /// BarcodeType_ComboBox. The combo's SelectedIndex is an index into this array, not into
    /// _unsortedBarcodeTypes.
    /// </summary>
    private string[] _sortedBarcodeTypes = [];
    /// <summary>
    /// True while the form sets controls itself, so Barcodes_ComboBox_SelectedIndexChanged neither
    /// prompts to save nor reloads.
    /// </summary>
    private bool _showingBarcode;
    private bool _standAlone;
    private bool _changesMade;
    private bool _isLoading;
    /// <summary>
    /// Cleared after a template loads and after a successful save; when set, changing profile asks
    /// whether to save first.
    /// </summary>
    private bool _unsavedChanges;
    private string _lastSaveLocation = string.Empty;
    private bool _displayingBarcode;
    private PlaceholderReplacer _placeholderReplacer;
    private bool _suppressMessages;
    private bool _cancelQueryLoad;
    private bool _previewOff;
    /// <summary>
    /// Set by SetupForm only when a caller names a template; the Shown handler then prints without
    /// user interaction.
    /// </summary>
    private bool _autoPrint;
    /// <summary>
    /// The annotation fields below hold the values exchanged by reference with
    /// ShowBarcodePrintingFormForAnnotation.
    /// </summary>
    private bool _barcodeAnnotated;
    private Point _barcodeOffset;
    private string _barcodeImagePath = string.Empty;

    private const string DEFAULT_BARCODE_NAME = "_Default";
    private const string DEFAULT_IMAGE_NAME = "recent_barcode_label.tif";

    private IContainer components;
    private TableLayoutPanel Main_TableLayoutPanel;
    private GroupBox BarcodeControls_GroupBox;
    private FlowLayoutPanel BarcodeControls_FlowLayoutPanel;
    private ComboBox Barcodes_ComboBox;
    private IconButton New_Button;
    private IconButton Copy_Button;
    private IconButton Rename_Button;
    private IconButton Delete_Button;
    private GroupBox PrinterSettings_GroupBox;
    private TableLayoutPanel PrinterSettings_TableLayoutPanel;
    private Label BarcodePrinter_Label;
    private TextBox BarcodePrinter_TextBox;
    private Button BrowseForBarcodePrinter_Button;
    private Label Copies_Label;
    private TextBox Copies_TextBox;
    private Label XOffset_Label;
    private Label YOffset_Label;
    private TextBox XOffset_TextBox;
    private TextBox YOffset_TextBox;
    private CheckBox PrintVertically_CheckBox;
    private CheckBox Increment_CheckBox;
    private CheckBox FormFeed_CheckBox;
    private CheckBox Delay_CheckBox;
    private TextBox Delay_TextBox;
    private Label PercentWidthOfPage_Label;
    private TextBox PercentWidthOfPage_TextBox;
    private GroupBox BarcodeSettings_GoupBox;
    private GroupBox AttachmentSettings_GroupBox;
    private TableLayoutPanel AttachmentSettings_TableLayoutPanel;
    private CheckBox AttachBarcode_CheckBox;
    private Label AttachmentXOffset_Label;
    private Label AttachmentYOffset_Label;
    private Button Attach_Button;
    private TextBox AttachmentXOffset_TextBox;
    private TextBox AttachmentYOffset_TextBox;
    private FlowLayoutPanel ImportExportButtons_FlowLayoutPanel;
    private Button Close_Button;
    private Button Save_Button;
    private Button Print_Button;
    private Button Import_Button;
    private Button ExportImage_Button;
    private Button Coversheet_Button;
    private GroupBox Preview_GroupBox;
    private TableLayoutPanel BarcodeSettings_TableLayoutPanel;
    private Label BarcodeType_Label;
    private ComboBox BarcodeType_ComboBox;
    private Label BarcodeValue_Label;
    private TextBox BarcodeValue_TextBox;
    private Label BarcodeHeader_Label;
    private TextBox BarcodeHeader_TextBox;
    private CheckBox EnableChecksum_CheckBox;
    private Label ModuloValue_Label;
    private TextBox ModuloValue_TextBox;
    private Label WeightingMask_Label;
    private TextBox WeightingMask_TextBox;
    private TextBox BarcodePart2_TextBox;
    private TextBox ChecksumValue_TextBox;
    private GroupBox SizingOptions_GroupBox;
    private TablessTabControl BarcodeSettings_TablessTabControl;
    private TabPage Settings1D_TabPage;
    private TableLayoutPanel Settings2D_TableLayoutPanel;
    private TabPage Settings2D_TabPage;
    private TextBox TextFontSize1D_TextBox;
    private TextBox ValueGap1D_TextBox;
    private TextBox MinimumBarSize1D_TextBox;
    private Label Height1D_Label;
    private Label MinimumBarSize1D_Label;
    private Label ValueGap1D_Label;
    private Label TextFontSize1D_Label;
    private TextBox Height1D_TextBox;
    private TableLayoutPanel Settings3D_TableLayoutPanel;
    private TextBox ErrorCorrection2D_TextBox;
    private TextBox Rows2D_TextBox;
    private TextBox Columns2D_TextBox;
    private TextBox Width2D_TextBox;
    private TextBox Height2D_TextBox;
    private TextBox TextFontSize2D_TextBox;
    private Label TextFontSize2D_Label;
    private Label Height2D_Label;
    private Label Width2D_Label;
    private Label Columns2D_Label;
    private Label Rows2D_Label;
    private Label ErrorCorrection2D_Label;
    private ImageXView Preview_ImageXView;
    private ImagXpress ImagXpress_Control;
    private FlowLayoutPanel Buttons_FlowLayoutPanel;
    private MenuStrip Form_MenuStrip;
    private ToolStripMenuItem adminToolStripMenuItem;
    private ToolStripMenuItem licensingToolStripMenuItem;
    private ToolStripMenuItem aboutToolStripMenuItem;
    private ToolTip Main_ToolTip;
    private CheckBox FitToPreview_CheckBox;
    private ComboBox Automation_ComboBox;

    public BarcodePrinting_Form(AppContext app_context, ILogger logger)
        : base(app_context, logger)
    {
        InitializeComponent();
    }

    /// <summary>
    /// async void is the event-handler form. The awaited print runs after the form is visible and
    /// cannot be cancelled, because CancellationToken.None is passed.
    /// </summary>
    private async void BarcodePrinting_Form_Shown(object sender, EventArgs e)
    {
        if (_autoPrint)
        {
            await AutoPrintBarcode(GetAutoPrintAction(), CancellationToken.None);
        }
    }

    /// <summary>
    /// Prepares the form for use as its own top-level window without showing it. No caller supplies
    /// a placeholder replacer here, so one is built from the current user session and the server
    /// identity in the settings. The empty arguments to SetupForm leave auto-print off and load the
    /// last-used or default template.
    /// </summary>
    internal bool SetupStandaloneMode()
    {
        _standAlone = true;
        ShowInTaskbar = true;
        _placeholderReplacer = PlaceholderReplacerFactory.CreateSession(
            new UserSessionDetailsAdaptor(_appContext), ServerIdentificationFromSettings.Instance.Create(_appContext.AppConfig.ServerSettings), _logger);
        return SetupForm(string.Empty, string.Empty, string.Empty, string.Empty);
    }

    /// <summary>
    /// The finally block logs the close message even if setup or display throws. The real setup is
    /// passed to ShowOIDialog as a delegate instead of being run here.
    /// </summary>
    internal DialogResult ShowBarcodePrintingForm(IWin32Window owner, PlaceholderReplacer placeholder_replacer, string barcode_name, string barcode_value, string barcode_header, string header_suffix)
    {
        try
        {
            _logger.LogInformation("Showing Barcode Printer Dialog");
            _placeholderReplacer = placeholder_replacer;
            return ShowOIDialog(owner, delegate { return SetupForm(barcode_name, barcode_value, barcode_header, header_suffix); });
        }
        finally
        {
            _logger.LogInformation("Barcode Printer Dialog Closed");
        }
    }

    /// <summary>
    /// Copies the caller's annotation state into fields, shows the dialog with no template name, so
    /// auto-print stays off, and writes the fields back only when the result is OK. On Cancel or
    /// any other result the caller's variables are left unchanged.
    /// </summary>
    internal DialogResult ShowBarcodePrintingFormForAnnotation(IWin32Window owner, PlaceholderReplacer placeholder_replacer, ref bool barcode_annotated, ref string barcode_image_filepath, ref Point barcode_offset)
    {
        int result;

        _barcodeAnnotated = barcode_annotated;
        _barcodeImagePath = barcode_image_filepath;
        _barcodeOffset = barcode_offset;
        result = (int)(ShowBarcodePrintingForm(owner, placeholder_replacer, string.Empty, string.Empty, string.Empty, string.Empty));
        if (result == (int)DialogResult.OK)
        {
            barcode_annotated = _barcodeAnnotated;
            barcode_image_filepath = _barcodeImagePath;
            barcode_offset = _barcodeOffset;
        }
        return (DialogResult)(result);
    }

    /// <summary>
    /// The imaging control is unlocked through the licensing proxy; SetupForm does this before any
    /// barcode is rendered into the preview.
    /// </summary>
    private void UnlockRuntimes()
    {
        ((IImagXpressLicensing)ExternalLicensingProxy.Instance).Unlock(ImagXpress_Control);
    }

    /// <summary>
    /// Builds the type lists and fills both combos with _showingBarcode set, so that filling them
    /// does not fire a reload. The template is chosen in this order: an explicit barcode_name, then
    /// the configuration's current template, then "_Default". Only the first case arms auto-print.
    /// Always returns true.
    /// </summary>
    private bool SetupForm(string barcode_name, string barcode_value, string barcode_header, string header_suffix)
    {
        ResetFormTitle();
        UnlockRuntimes();
        _supportedBarcodeTypes = BarcodeUtil.GetSupportedBarcodes();
        _unsortedBarcodeTypes = BarcodeUtil.GetBarcodeNamesFromBarcodeTypeDetailsArray(_supportedBarcodeTypes);
        // For example, supported names [Code39, Aztec, QR] become sorted [Aztec, Code39, QR].
        // GetBarcodeStyleIndex and SetCurrentBarcodeStyle translate between the two orders.
        _sortedBarcodeTypes = _unsortedBarcodeTypes.NaturalSort(StringComparison.CurrentCultureIgnoreCase).ToArray();
        _showingBarcode = true;
        FillBarcodeTypesComboBox();
        FillBarcodeProfilesComboBox();
        _showingBarcode = false;
        _previewOff = false;
        _autoPrint = !string.IsNullOrEmpty(barcode_name);
        if (!string.IsNullOrEmpty(barcode_name))
        {
            LoadBarcode(barcode_name, barcode_value, barcode_header, header_suffix);
        }
        else if (!string.IsNullOrEmpty(_appContext.AppConfig.CurrentBarcodePrintTemplateName))
        {
            LoadBarcode(_appContext.AppConfig.CurrentBarcodePrintTemplateName, barcode_value, barcode_header, header_suffix);
        }
        else
        {
            LoadBarcode(DEFAULT_BARCODE_NAME, barcode_value, barcode_header, header_suffix);
        }
        _lastSaveLocation = BarcodeUtil.PicturesPath(_appContext);
        return true;
    }

    /// <summary>
    /// Loads the named template, then applies the caller's overrides on top of it. An empty
    /// barcode_name does nothing beyond toggling _showingBarcode.
    /// </summary>
    private void LoadBarcode(string barcode_name, string barcode_value, string barcode_header, string header_suffix)
    {
        bool newSettings = false;

        _showingBarcode = true;
        if (!string.IsNullOrEmpty(barcode_name))
        {
            Barcodes_ComboBox.Text = barcode_name;
            LoadSettings(barcode_name);
            // Each override marks newSettings, sets _suppressMessages and clears _unsavedChanges,
            // so values supplied by the caller do not count as user edits.
            if (!string.IsNullOrEmpty(barcode_value))
            {
                BarcodeValue_TextBox.Text = barcode_value;
                newSettings = true;
                _suppressMessages = true;
                _unsavedChanges = false;
            }
            if (!string.IsNullOrEmpty(barcode_header))
            {
                BarcodeHeader_TextBox.Text = barcode_header;
                newSettings = true;
                _suppressMessages = true;
                _unsavedChanges = false;
            }
            // The suffix is appended to whatever header is in place. With a template header
            // "Invoice" and suffix "-A" the header becomes "Invoice-A"; if barcode_header "Batch"
            // is also passed, the result is "Batch-A".
            if (!string.IsNullOrEmpty(header_suffix))
            {
                BarcodeHeader_TextBox.Text += header_suffix;
                newSettings = true;
                _suppressMessages = true;
                _unsavedChanges = false;
            }
            // LoadSettings has already rendered the template's own values. The barcode is rendered
            // again only when overrides changed the text and a value exists. An empty value
            // instead clears the preview.
            if (newSettings && !string.IsNullOrEmpty(BarcodeValue_TextBox.Text))
            {
                ValidateAndDisplayBarcode(GetCurrentBarcodeDetails(), true);
            }
            else
            {
                if (string.IsNullOrEmpty(BarcodeValue_TextBox.Text))
                {
                    Preview_ImageXView.Image = null;
                }
            }
        }
        _showingBarcode = false;
    }

    private void FillBarcodeTypesComboBox()
    {
        FormUtil.FillComboBox(BarcodeType_ComboBox, _sortedBarcodeTypes);
    }

    /// <summary>
    /// Drawing and input on the profile combo are suspended while it is refilled. The finally block
    /// restores both even if filling throws.
    /// </summary>
    private void FillBarcodeProfilesComboBox(string barcode_name = "")
    {
        try
        {
            ControlUtil.SuspendDrawing(Barcodes_ComboBox);
            Barcodes_ComboBox.Enabled = false;
            var list = _appContext.AppConfig.BarcodePrintTemplates.Names.NaturalSort(StringComparison.CurrentCultureIgnoreCase);
            FormUtil.FillComboBox(Barcodes_ComboBox, list);
            // Tries to select barcode_name, passing DEFAULT_BARCODE_NAME and 0 as the other
            // arguments. With the default empty barcode_name, those values decide the selection.
            FormUtil.SafeComboBoxTextSelect_Deprecated(Barcodes_ComboBox, barcode_name, DEFAULT_BARCODE_NAME, 0, StringComparison.CurrentCultureIgnoreCase);
        }
        finally
        {
            Barcodes_ComboBox.Enabled = true;
            ControlUtil.ResumeDrawing(Barcodes_ComboBox);
        }
    }

    private int GetCurrentBarcodeStyleIndex()
    {
        return GetBarcodeStyleIndex(BarcodeType_ComboBox.SelectedIndex);
    }

    /// <summary>
    /// Maps a combo (sorted) index to a stored (unsorted) index. With sorted [Aztec, Code39, QR]
    /// and unsorted [Code39, Aztec, QR], index 1 gives "Code39", which is found at 0. An
    /// out-of-range index, including -1 for no selection, returns -1.
    /// </summary>
    private int GetBarcodeStyleIndex(int barcode_style_index)
    {
        string barcode_style_name;
        int ret = -1;
        if (barcode_style_index > -1 && barcode_style_index < _unsortedBarcodeTypes.Length && barcode_style_index < _sortedBarcodeTypes.Length)
        {
            barcode_style_name = _sortedBarcodeTypes[barcode_style_index];
            ret = Array.FindIndex(_unsortedBarcodeTypes, (v) => string.Equals(v, barcode_style_name, StringComparison.CurrentCultureIgnoreCase));
        }
        return ret;
    }

    /// <summary>
    /// The reverse of GetBarcodeStyleIndex. Stored index 0 is "Code39" in the unsorted list and
    /// "Code39" is at 1 in the sorted list, so the combo selects 1. When the name cannot be matched
    /// to a combo item, the user sees an error and the selection is left as it was.
    /// </summary>
    private void SetCurrentBarcodeStyle(int barcode_style_index)
    {
        string barcode_style_name;
        int new_barcode_style_index = -1;
        if (barcode_style_index < _unsortedBarcodeTypes.Length && barcode_style_index < _sortedBarcodeTypes.Length)
        {
            barcode_style_name = _unsortedBarcodeTypes[barcode_style_index];
            new_barcode_style_index = Array.FindIndex(_sortedBarcodeTypes, (v) => string.Equals(v, barcode_style_name, StringComparison.CurrentCultureIgnoreCase));
        }
        if (new_barcode_style_index > -1 && new_barcode_style_index < BarcodeType_ComboBox.Items.Count)
        {
            BarcodeType_ComboBox.SelectedIndex = new_barcode_style_index;
        }
        else
        {
            LoggingNotification.LogErrorAndShowUser($"Barcode Style (ID: {barcode_style_index}) could not be found in the list of supported barcodes", string.Empty);
        }
    }

    /// <summary>
    /// Copies every field of the named template into the controls, then renders the preview. A
    /// missing template is only logged. Any exception is logged and not shown to the user, so the
    /// form may be left partly filled.
    /// </summary>
    private void LoadSettings(string barcode_name)
    {
        try
        {
            BarcodePrintTemplateConfiguration thisProfile = _appContext.AppConfig.BarcodePrintTemplates.ItemOrNullByName(barcode_name);
            if (thisProfile is not null)
            {
                _currentBarcode = thisProfile.Name;
                _isLoading = true;
                BarcodeValue_TextBox.Text = thisProfile.BarcodeValue ?? string.Empty;
                BarcodePart2_TextBox.Text = thisProfile.BarcodeSuffix ?? string.Empty;
                // An out-of-range stored style falls back to the first type in the sorted list.
                // The style must be set before the font-size step below, because Using2DBarcode
                // depends on the selected type.
                if (thisProfile.BarcodeStyle > -1 && thisProfile.BarcodeStyle < BarcodeType_ComboBox.Items.Count)
                {
                    SetCurrentBarcodeStyle(thisProfile.BarcodeStyle);
                }
                else
                {
                    BarcodeType_ComboBox.SelectedIndex = 0;
                }
                BarcodeHeader_TextBox.Text = thisProfile.BarcodeDescription;
                ModuloValue_TextBox.Text = thisProfile.ModuloValue;
                WeightingMask_TextBox.Text = thisProfile.ModuloWeightingMask;
                // The checksum option has no stored flag of its own: it is on whenever a modulo
                // value is stored.
                EnableChecksum_CheckBox.Checked = !string.IsNullOrEmpty(ModuloValue_TextBox.Text);
                ToggleChecksumControls();

                Height1D_TextBox.Text = thisProfile.BarcodeHeight.ToString();
                MinimumBarSize1D_TextBox.Text = thisProfile.BarcodeBarsize.ToString();
                ValueGap1D_TextBox.Text = thisProfile.BarcodeValueGap.ToString();
                if (!Using2DBarcode())
                {
                    // Only one of the two font-size boxes receives the stored size, chosen by the
                    // current type. Both height boxes, by contrast, show the same stored
                    // BarcodeHeight.
                    TextFontSize1D_TextBox.Text = thisProfile.BarcodeTextFontSize.ToString();
                }
                else
                {
                    TextFontSize2D_TextBox.Text = thisProfile.BarcodeTextFontSize.ToString();
                }
                Height2D_TextBox.Text = thisProfile.BarcodeHeight.ToString();
                Width2D_TextBox.Text = thisProfile.Width2D.ToString();
                Columns2D_TextBox.Text = thisProfile.Columns2D.ToString();
                Rows2D_TextBox.Text = thisProfile.Rows2D.ToString();
                ErrorCorrection2D_TextBox.Text = thisProfile.ErrorCorrection2D.ToString();
                Main_ToolTip.SetToolTip(ErrorCorrection2D_Label, "The error correction level for the PDF417 ranges from a low of 0 (2 code words of error correction) to a high of 8 (512 code words of error correction)." +
                    "\nA high error correction level should be used in application where symbol damage is expected. \nIt is recomended that the Auto (-1) error correction level be used in most cases.");

                // An index-based printer reference is resolved to a name, then
                // ApplyMissingPrinterName converts the in-memory template to name-based. Nothing
                // is persisted until SaveSettings runs.
                BarcodePrinter_TextBox.Text = SelectedPrinterName(thisProfile) ?? string.Empty;
                ApplyMissingPrinterName(thisProfile, BarcodePrinter_TextBox.Text);
                PrintVertically_CheckBox.Checked = thisProfile.BarcodePrintVertically;
                XOffset_TextBox.Text = thisProfile.BarcodePrinterXOffset.ToString();
                YOffset_TextBox.Text = thisProfile.BarcodePrinterYOffset.ToString();
                Copies_TextBox.Text = thisProfile.BarcodePrinterCopies.ToString();
                Increment_CheckBox.Checked = thisProfile.BarcodeIncrementSuffix;
                FormFeed_CheckBox.Checked = thisProfile.BarcodePrinterRequiresFormFeed;
                Delay_CheckBox.Checked = thisProfile.PrintSlowly;
                // The delay length is shown only when slow printing is on; otherwise Delay_TextBox
                // keeps its previous text.
                if (Delay_CheckBox.Checked)
                {
                    Delay_TextBox.Text = thisProfile.DelayLength.ToString();
                }
                PercentWidthOfPage_TextBox.Text = thisProfile.PercentWidthOfPage.ToString();
                // Attachment settings apply only when a caller hosts the form, and the admin menu
                // only in standalone mode.
                AttachmentSettings_GroupBox.Visible = !_standAlone;
                Form_MenuStrip.Visible = _standAlone;

                AttachBarcode_CheckBox.Checked = thisProfile.BarcodeAttachAsAnnotation;
                AttachmentXOffset_TextBox.Text = thisProfile.BarcodeViewerXOffset.ToString();
                AttachmentYOffset_TextBox.Text = thisProfile.BarcodeViewerYOffset.ToString();

                FitToPreview_CheckBox.Checked = _appContext.AppConfig.BarcodeFitToPreviewPane;

                SetAutoPrintAction(thisProfile.AutoPrintAction);

                // The preview is rendered before _unsavedChanges is cleared, so the freshly loaded
                // template starts with no pending changes.
                ValidateAndDisplayBarcode(GetCurrentBarcodeDetails(), true);
                _unsavedChanges = false;
                _isLoading = false;
            }
            else
            {
                _logger.LogError("Error during setup: Barcode not found.");
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// A negative BarcodePrinterNumber means the template already stores a printer by name.
    /// Otherwise the number is treated as an index into the installed printers.
    /// </summary>
    string SelectedPrinterName(BarcodePrintTemplateConfiguration barcode_print_template)
    {
        if (barcode_print_template.BarcodePrinterNumber < 0)
        {
            return barcode_print_template.BarcodePrinterName;
        }
        return PrinterNameAtIndex(barcode_print_template.BarcodePrinterNumber);
    }

    /// <summary>
    /// Converts an index-based template to a name-based one by storing the resolved name and
    /// setting the number to -1. Templates that are already name-based are left alone.
    /// </summary>
    void ApplyMissingPrinterName(BarcodePrintTemplateConfiguration barcode_print_template, string printer_name)
    {
        if (barcode_print_template.BarcodePrinterNumber >= 0)
        {
            barcode_print_template.BarcodePrinterName = printer_name;
            barcode_print_template.BarcodePrinterNumber = -1;
        }
    }

    /// <summary>
    /// Creates a licensed print control only for this lookup; the using declaration disposes it on
    /// return. An index beyond the list yields an empty string. For example, index 2 with two named
    /// printers gives "".
    /// </summary>
    string PrinterNameAtIndex(int index)
    {
        using var printpro = new PrintPro();
        ((IPrintProControl)ExternalLicensingProxy.Instance).Unlock(printpro);
        return PrinterNames(printpro).Skip(index).FirstOrDefault() ?? string.Empty;
    }

    /// <summary>
    /// Null or empty printer names are dropped before counting, so an index counts only printers
    /// that have names.
    /// </summary>
    IEnumerable<string> PrinterNames(PrintPro printpro)
    {
        return printpro.Printers.Cast<Printer>().Select(p => p?.Name).Where(n => !string.IsNullOrEmpty(n))!;
    }

    /// <summary>
    /// Blank numeric boxes are set to "0" before parsing so that an empty field saves as zero. Any
    /// parse failure is caught, logged and shown to the user, and the settings file is not written
    /// on that path.
    /// </summary>
    private void SaveSettings()
    {
        // The profile is mutated field by field. If a later parse fails, the fields assigned
        // before the failure keep their new in-memory values even though nothing is written to
        // disk.
        try
        {
            BarcodePrintTemplateConfiguration thisProfile = _appContext.AppConfig.BarcodePrintTemplates.ItemOrNullByName(_currentBarcode);
            // Converts the combo's sorted index back to the unsorted index that LoadSettings
            // expects.
            thisProfile.BarcodeStyle = GetCurrentBarcodeStyleIndex();
            thisProfile.BarcodeValue = BarcodeValue_TextBox.Text;
            thisProfile.BarcodeSuffix = BarcodePart2_TextBox.Text;
            thisProfile.BarcodeDescription = BarcodeHeader_TextBox.Text;
            thisProfile.ModuloValue = ModuloValue_TextBox.Text;
            thisProfile.ModuloWeightingMask = WeightingMask_TextBox.Text;

            FormUtil.SetTextBoxIfBlank(Height1D_TextBox, "0");
            FormUtil.SetTextBoxIfBlank(MinimumBarSize1D_TextBox, "0");
            FormUtil.SetTextBoxIfBlank(ValueGap1D_TextBox, "0");
            FormUtil.SetTextBoxIfBlank(TextFontSize1D_TextBox, "0");
            FormUtil.SetTextBoxIfBlank(TextFontSize2D_TextBox, "0");
            FormUtil.SetTextBoxIfBlank(Height2D_TextBox, "0");
            FormUtil.SetTextBoxIfBlank(Width2D_TextBox, "0");
            FormUtil.SetTextBoxIfBlank(Columns2D_TextBox, "0");
            FormUtil.SetTextBoxIfBlank(Rows2D_TextBox, "0");
            FormUtil.SetTextBoxIfBlank(ErrorCorrection2D_TextBox, "0");
            // Only the active group is stored. Saving a 1D template leaves its stored 2D width,
            // columns, rows and error correction as they were. BarcodeHeight comes from whichever
            // height box belongs to that group.
            if (!Using2DBarcode())
            {
                thisProfile.BarcodeHeight = int.Parse(Height1D_TextBox.Text);
                thisProfile.BarcodeBarsize = int.Parse(MinimumBarSize1D_TextBox.Text);
                thisProfile.BarcodeValueGap = int.Parse(ValueGap1D_TextBox.Text);
                thisProfile.BarcodeTextFontSize = int.Parse(TextFontSize1D_TextBox.Text);
            }
            else
            {
                thisProfile.BarcodeHeight = int.Parse(Height2D_TextBox.Text);
                thisProfile.Width2D = int.Parse(Width2D_TextBox.Text);
                thisProfile.Columns2D = int.Parse(Columns2D_TextBox.Text);
                thisProfile.Rows2D = int.Parse(Rows2D_TextBox.Text);
                thisProfile.ErrorCorrection2D = int.Parse(ErrorCorrection2D_TextBox.Text);
                thisProfile.BarcodeTextFontSize = int.Parse(TextFontSize2D_TextBox.Text);
            }

            // Printers are always saved by name with number -1, so a saved template never goes
            // through the index lookup again.
            thisProfile.BarcodePrinterNumber = -1;
            thisProfile.BarcodePrinterName = BarcodePrinter_TextBox.Text;
            FormUtil.SetTextBoxIfBlank(XOffset_TextBox, "0");
            FormUtil.SetTextBoxIfBlank(YOffset_TextBox, "0");
            FormUtil.SetTextBoxIfBlank(Copies_TextBox, "0");
            FormUtil.SetTextBoxIfBlank(Delay_TextBox, "0");
            FormUtil.SetTextBoxIfBlank(PercentWidthOfPage_TextBox, "0");

            thisProfile.BarcodePrintVertically = PrintVertically_CheckBox.Checked;
            thisProfile.BarcodePrinterXOffset = int.Parse(XOffset_TextBox.Text);
            thisProfile.BarcodePrinterYOffset = int.Parse(YOffset_TextBox.Text);
            thisProfile.BarcodePrinterCopies = int.Parse(Copies_TextBox.Text);
            thisProfile.BarcodeIncrementSuffix = Increment_CheckBox.Checked;
            thisProfile.BarcodePrinterRequiresFormFeed = FormFeed_CheckBox.Checked;
            thisProfile.PrintSlowly = Delay_CheckBox.Checked;
            // The delay is parsed and stored even when slow printing is off; a blank box saves as
            // 0.
            thisProfile.DelayLength = decimal.Parse(Delay_TextBox.Text);
            thisProfile.PercentWidthOfPage = decimal.Parse(PercentWidthOfPage_TextBox.Text);

            FormUtil.SetTextBoxIfBlank(AttachmentXOffset_TextBox, "0");
            FormUtil.SetTextBoxIfBlank(AttachmentYOffset_TextBox, "0");

            thisProfile.BarcodeAttachAsAnnotation = AttachBarcode_CheckBox.Checked;
            thisProfile.BarcodeViewerXOffset = int.Parse(AttachmentXOffset_TextBox.Text);
            thisProfile.BarcodeViewerYOffset = int.Parse(AttachmentYOffset_TextBox.Text);

            thisProfile.AutoPrintAction = GetAutoPrintAction();

            _appContext.AppConfig.BarcodeFitToPreviewPane = FitToPreview_CheckBox.Checked;
            // The profile combo's text becomes the template SetupForm opens by default next time.
            _appContext.AppConfig.CurrentBarcodePrintTemplateName = Barcodes_ComboBox.Text;

            SettingsUtil.SerialiseAndSaveAppSettings(_appContext, _logger);

            _changesMade = false;
            _unsavedChanges = false;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            LoggingNotification.LogErrorAndShowUser($"The barcode settings could not be saved: {ex.Message}", string.Empty);
        }
    }

    /// <summary>
    /// The tooltip is refreshed on every selection change, including programmatic ones; the save
    /// prompt and reload happen only for user changes.
    /// </summary>
    private void Barcodes_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
        Main_ToolTip.SetToolTip(Barcodes_ComboBox, Barcodes_ComboBox.Text + "\n\nSelect from the list of available barcode profiles");
        if (!_showingBarcode)
        {
            if (_unsavedChanges)
            {
                if (MessageBox.Show("Do you want to save your changes?", string.Empty, MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    // The changes are saved to _currentBarcode, which still names the previously
                    // loaded template at this point. The current-template setting, however,
                    // records the newly selected name.
                    SaveSettings();
                }
            }
            // Loads the newly selected template with no overrides. This path never changes
            // _autoPrint.
            LoadBarcode(Barcodes_ComboBox.Text, string.Empty, string.Empty, string.Empty);
        }
    }
}
