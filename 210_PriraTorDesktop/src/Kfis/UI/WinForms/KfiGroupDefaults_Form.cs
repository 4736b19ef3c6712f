/*
 * Edits a KFI configuration's default group name, valid-hits range and group creation mode, then
 * saves the app settings. ShowGroupDefaultsDialog stores the configuration and loads it into the
 * controls before showing the dialog. Save checks the range text, writes the three values back and
 * persists them.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using PriraTor.Configuration;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Settings;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Primitives;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Kfis.UI.WinForms;

internal partial class KfiGroupDefaults_Form : FenveTia
{
    /// <summary>
    /// Assigned only in ShowGroupDefaultsDialog, so SetupForm and Save_Button_Click rely on that
    /// call coming first.
    /// </summary>
    private KfiConfiguration _kfi = default!;

    public KfiGroupDefaults_Form(PriraTor.Core.Common.AppContext app_context, ILogger logger) : base(app_context, logger)
    {
        InitializeComponent();
    }



    private void Save_Button_Click(object sender, EventArgs e)
    {
        // A blank range becomes "1" before parsing, so an empty box saves as exactly one valid
        // hit.
        PriraTor.Desktop.Common.FormUtil.SetTextBoxIfBlank(ValidHits_Textbox, "1");

        if (PriraTor.Collections.Int32Range.TryParse(ValidHits_Textbox.Text) is not null)
        {
            var name        = Name_Textbox.Text;
            var validHits   = ValidHits_Textbox.Text;
            // Stored as 1 for silent and 0 for advanced, the same encoding SetupForm reads back.
            var silentMode  = !Advanced_RadioButton.Checked ? 1 : 0;

            _kfi.OmrGroupDefaultName    = name;
            _kfi.OmrGroupValidHits      = validHits;
            _kfi.GroupCreationMode      = silentMode;

            SettingsUtil.SerialiseAndSaveAppSettings(_appContext, _logger);
            
            DialogResult = DialogResult.OK;
            Close();
        }
        else
        {
            _logger.LogWarning("'" + ValidHits_Textbox.Text + "' is not a valid range. ");
            MessageBox.Show("'" + ValidHits_Textbox.Text + "' is not a valid range. Example ranges include '0-2' or '0,1,3-4'");

            // The dialog stays open with nothing saved, and focus returns to the range box for
            // correction.
            ValidHits_Textbox.Focus();
        }
    }

    /// <summary>
    /// Show group defaults settings dialog.
    /// </summary>
    public DialogResult ShowGroupDefaultsDialog(KfiConfiguration kfi, IWin32Window owner)
    {
        _kfi = kfi;
        SetupForm();

        Text = ApplicationInstance.ApplicationInfo.ApplicationName + " - Group Default Settings";

        return ShowOIDialog(owner, SetupForm, null);
    }

    private bool SetupForm()
    {
        Name_Textbox.Text       = _kfi.OmrGroupDefaultName;
        ValidHits_Textbox.Text  = _kfi.OmrGroupValidHits;

        // Both buttons share one panel, so checking Silent next unchecks Advanced; any mode other
        // than 1 leaves Advanced selected.
        Advanced_RadioButton.Checked    = true;
        Silent_RadioButton.Checked      = _kfi.GroupCreationMode == 1;

        Cursor = Cursors.Default;
        return true;
    }

    private void ValidHits_Textbox_KeyPress(object sender, KeyPressEventArgs e)
    {
        // Matches a single character: a digit, comma, hyphen, backspace or tab. Any other key is
        // swallowed by setting Handled.
        var pattern = @"^[\,\-\d\u0008\u0009]$"; //&H8 = Backspace, &H9 Tab (0-9 and - , and Backspace, and Tab)
        if (!(Regex.IsMatch(e.KeyChar.ToString(), pattern)))
        {
            e.Handled = true;
        }
    }

    private void ValidHits_Textbox_Leave(object sender, EventArgs e)
    {
        // Leaving the box only warns and does not stop focus moving; Save_Button_Click checks the
        // range again.
        if (PriraTor.Collections.Int32Range.TryParse(ValidHits_Textbox.Text) is null)
        {
            _logger.LogWarning("'" + ValidHits_Textbox.Text + "' is not a valid range. ");
            MessageBox.Show("'" + ValidHits_Textbox.Text + "' is not a valid range. Example ranges include '0-2' or '0,1,3-4'");
        }
    }
}
