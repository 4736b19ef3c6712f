/*
 * Shows a modal dialog that collects WIA scan settings for one scanner and returns them through a
 * ref parameter. ShowWiaScanDialog stores the device info, scan context and form tools, then fills
 * the controls in SetupForm while _isLoading holds off the sync handlers, and then shows the form.
 * Scan_Button_Click reads the controls into a new WiaBasicScanSettings, turning the display
 * strings into enums and the -100..100 sliders into 0..1 fractions. Each brightness and contrast
 * trackbar is kept in step with its textbox in both directions.
 */
using PriraTor.Configuration;
using PriraTor.Drawing;
using PriraTor.IO;
using Microsoft.Extensions.Logging;

namespace PriraTor.Scanning.Wia;

internal partial class WiaScan_Form : Form
{
    private const string PAPER_SIZE_A3 = "A3";
    private const string PAPER_SIZE_A4 = "A4";
    private const string PAPER_SIZE_A5 = "A5";

    /// <summary>
    /// These display strings are also the case labels Scan_Button_Click switches on, so changing
    /// the text here also changes which enum it maps to.
    /// </summary>
    private const string SCAN_COLOUR_BW = "Black & White";
    private const string SCAN_COLOUR_GRAY = "Gray Scale";
    private const string SCAN_COLOUR_24BIT = "Colour (24 Bit)";

    private const string SOURCE_FLATBED = "Flatbed";
    private const string SOURCE_ADF_SIMPLEX = "Feeder (Scan one side)";
    private const string SOURCE_ADF_DUPLEX = "Feeder (Scan both sides)";

    readonly ILogger _logger;

    WiaScannerDeviceInfo _scannerInfo;
    /// <summary>
    /// Assigned only in Scan_Button_Click, so it holds new values only after a successful Scan.
    /// </summary>
    WiaBasicScanSettings _scanSettings;

    IScanContext _scanContext;

    /// <summary>
    /// True only while SetupForm runs, so that setting initial slider and text values does not
    /// start the trackbar/textbox echo handlers.
    /// </summary>
    bool _isLoading;
    IFormTools _formTools;

    internal WiaScan_Form(ILogger logger)
    {
        _logger = logger;

        InitializeComponent();
    }

    /// <summary>
    /// The fields must be set before SetupForm, which reads _scanContext and _scannerInfo.
    /// _formTools must be set before the dialog is shown, because the Load and FormClosing handlers
    /// use it.
    /// </summary>
    internal DialogResult ShowWiaScanDialog(IScanContext scan_context, IFormTools form_tools, IWin32Window? owner ,
        WiaScannerDeviceInfo scanner_info, ref WiaBasicScanSettings scan_settings)
    {
        _scannerInfo = scanner_info;
        _scanContext = scan_context;
        _formTools = form_tools;

        _isLoading = true;
        SetupForm();
        _isLoading = false;

        _formTools.PositionFormFromSettings(this, owner);
        var result = _formTools.ShowDialog(this, owner);

        // Hands back whatever _scanSettings holds on close. After Cancel, this form has not
        // assigned it during this call.
        scan_settings = _scanSettings;

        return result;
    }

    void SetupForm()
    {
        try
        {
            
            _logger.LogDebug("Setting up WiaScan_Form");

            this.Text = $"{_scanContext.ApplicationName} - WIA Scan ({_scannerInfo.ScannerName})";
            
            //Source Combox - Can be Flatbed, Sheet feed and Duplex
            if (_scannerInfo.HasFlatbed) 
            {
                // Each later Add also overwrites Text, so the last supported source becomes the
                // default. For example, a scanner with a flatbed and a simplex-only feeder starts
                // on "Feeder (Scan one side)".
                _logger.LogDebug("Adding Flatbed to Source_ComboBox");
                Source_ComboBox.Items.Add(SOURCE_FLATBED);
                Source_ComboBox.Text = SOURCE_FLATBED;
            }
            if (_scannerInfo.HasAdf)
            {
                _logger.LogDebug("Adding ADF Simplex to Source_ComboBox");
                Source_ComboBox.Items.Add(SOURCE_ADF_SIMPLEX);
                Source_ComboBox.Text = SOURCE_ADF_SIMPLEX;
                if (_scannerInfo.DuplexSupported)
                {
                    _logger.LogDebug("Adding ADF Duplex to Source_ComboBox");
                    Source_ComboBox.Items.Add(SOURCE_ADF_DUPLEX);
                    Source_ComboBox.Text = SOURCE_ADF_DUPLEX;
                }
            }

            //Colour Combobox
            ColourFormat_ComboBox.Items.AddRange(new object[] { SCAN_COLOUR_BW, SCAN_COLOUR_GRAY, SCAN_COLOUR_24BIT });
            ColourFormat_ComboBox.Text = SCAN_COLOUR_BW;

            //Paper Size Combobox
            PaperSize_ComboBox.Items.AddRange(StandardPaperSizes.GetPaperSizeNames().ToArray());
            PaperSize_ComboBox.Text = PAPER_SIZE_A4;

            //Resolution 
            Resolution_NumericUpDown.DecimalPlaces = 0;
            // Allows 100 to 600 dpi in steps of 20, starting at 300.
            Resolution_NumericUpDown.Increment = 20;
            Resolution_NumericUpDown.Minimum = 100;
            Resolution_NumericUpDown.Maximum = 600;
            Resolution_NumericUpDown.Value = 300;

            //Brightness
            Brightness_TrackBar.Minimum = -100;
            Brightness_TrackBar.Maximum = 100;
            Brightness_TrackBar.Value = 0;
            // The handlers return early during loading, so the textboxes are given their starting
            // text directly.
            Brightness_TextBox.Text = "0";

            //Contrast
            Contrast_TrackBar.Minimum = -100;
            Contrast_TrackBar.Maximum = 100;
            Contrast_TrackBar.Value = 0;
            Contrast_TextBox.Text = "0";
        }
        catch (Exception ex)
        {
            // A setup error is only logged. The dialog is still shown, possibly with some controls
            // unfilled.
            _logger.LogError("{ex}", ex);
        }
    }

    private void WiaScan_Form_Load(object sender, EventArgs e)
    {
        _formTools.SetupPriraTorForm(this);
    }

    private void Scan_Button_Click(object sender, EventArgs e)
    {
        try
        {
            // Maps a slider value v to (100 + v) / 200, so -100 gives 0, 0 gives 0.5 and 100 gives
            // 1. This depends on Minimum being the negative of Maximum.
            _scanSettings = new WiaBasicScanSettings
            {
                PaperSize = PaperSize_ComboBox.Text,
                Resolution = Convert.ToInt32(Resolution_NumericUpDown.Value),
                Brightness = (Math.Abs(Brightness_TrackBar.Minimum) + Brightness_TrackBar.Value) / 200d,
                Contrast = (Math.Abs(Contrast_TrackBar.Minimum) + Contrast_TrackBar.Value) / 200d
            };

            // If the text matches no case, for example when no source was added, Source is not
            // assigned here.
            switch (Source_ComboBox.Text)
            {
                case SOURCE_FLATBED:
                    _scanSettings.Source = PaperSources.Flatbed;
                    break;
                case SOURCE_ADF_SIMPLEX:
                    _scanSettings.Source = PaperSources.AdfSimplex;
                    break;
                case SOURCE_ADF_DUPLEX:
                    _scanSettings.Source = PaperSources.AdfDuplex;
                    break;
            }
            switch (ColourFormat_ComboBox.Text)
            {
                case SCAN_COLOUR_BW:
                    _scanSettings.ColourType = ColourTypes.Bitonal;
                    break;
                case SCAN_COLOUR_GRAY:
                    _scanSettings.ColourType = ColourTypes.Grayscale;
                    break;
                case SCAN_COLOUR_24BIT:
                    _scanSettings.ColourType = ColourTypes.Colour;
                    break;
            }

            // Setting DialogResult before Close makes the pending ShowDialog return OK. If an
            // exception is thrown above, it is logged and the form stays open.
            DialogResult = DialogResult.OK;
            Close();
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    private void Cancel_Button_Click(object sender, EventArgs e)
    {
        //No Scanning - Just close the form
        DialogResult = DialogResult.Cancel;
        Close();
    }

    private void Brightness_TrackBar_ValueChanged(object sender, EventArgs e)
    {
        if (_isLoading)
            return;
        Brightness_TextBox.Text = Brightness_TrackBar.Value.ToString();
    }

    private void Contrast_TrackBar_ValueChanged(object sender, EventArgs e)
    {
        if (_isLoading)
            return;
        Contrast_TextBox.Text = Contrast_TrackBar.Value.ToString();
    }

    private void Brightness_TextBox_TextChanged(object sender, EventArgs e)
    {
        if (_isLoading)
            return;

        int test_value = 0;
        // Parsed text is clamped to the trackbar range, so "250" becomes 100. Setting Value fires
        // ValueChanged, which writes "100" back here. That re-entry sets the same Value, so the
        // loop stops. Text that does not parse, including empty text or a lone "-", is replaced by
        // the current trackbar value.
        if (int.TryParse(Brightness_TextBox.Text, out test_value))
        {
            test_value = Math.Min(Brightness_TrackBar.Maximum, test_value);
            test_value = Math.Max(Brightness_TrackBar.Minimum, test_value);

            Brightness_TrackBar.Value = test_value;
        }
        else
        {
            Brightness_TextBox.Text = Brightness_TrackBar.Value.ToString();
        }
    }

    private void Contrast_TextBox_TextChanged(object sender, EventArgs e)
    {
        if (_isLoading)
            return;

        int test_value = 0;
        // Same parse, clamp and revert cycle as the brightness textbox, on the contrast controls.
        if (int.TryParse(Contrast_TextBox.Text, out test_value))
        {
            test_value = Math.Min(Contrast_TrackBar.Maximum, test_value);
            test_value = Math.Max(Contrast_TrackBar.Minimum, test_value);

            Contrast_TrackBar.Value = test_value;
        }
        else
        {
            Contrast_TextBox.Text = Contrast_TrackBar.Value.ToString();
        }
    }

    private void WiaScan_Form_FormClosing(object sender, FormClosingEventArgs e)
    {
        // Runs on every close, whether by Scan, Cancel or the window frame.
        _formTools.SaveFormSettings(this);
    }
}
