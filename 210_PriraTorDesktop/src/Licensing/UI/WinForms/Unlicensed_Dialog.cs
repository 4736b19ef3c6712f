/*
 * Asks how to proceed after a licence failure. ShowUnlicensedDialog fills the labels, shows or
 * hides the local-licence button and shows the form. Each button stores its choice and closes the
 * form, and that stored value is returned.
 */
using PriraTor.Desktop.UI.WinForms;
using AppContext = PriraTor.Core.Common.AppContext;
using ApplicationInstance = PriraTor.Core.Common.ApplicationInstance;

namespace PriraTor.Desktop.Licensing.UI.WinForms;

internal partial class Unlicensed_Dialog : FenveTia {
    /// <summary>
    /// If the form is closed without a button, this field keeps its previous value, which on a new
    /// instance is the enum default.
    /// </summary>
    private UnlicensedDialogResult _unlicensedDialogResult;

    public Unlicensed_Dialog( AppContext app_context, ILogger logger ) : base( app_context, logger ) {
        InitializeComponent();
    }

    internal UnlicensedDialogResult ShowUnlicensedDialog( IWin32Window owner,
                                                          string message_title,
                                                          string message_reason,
                                                          bool allow_local_license ) {
        Text = $"{ApplicationInstance.ApplicationInfo.ApplicationName} License";
        Title_Label.Text = message_title;
        Reason_Label.Text = message_reason;
        LocalLicense_Button.Visible = allow_local_license;

        SetReasonLabelMaxWidth();

        ShowOIDialog( owner, null, null );

        return _unlicensedDialogResult;
    }

    private void Unlicensed_Dialog_Resize( object sender, EventArgs e ) {
        // Skipped while the form is minimized, because the client size then does not match the
        // visible layout.
        if( WindowState != FormWindowState.Minimized ) {
            SetReasonLabelMaxWidth();
        }
    }

    private void SetReasonLabelMaxWidth() {
        // A height of 0 leaves the height unbounded, so the auto-sized label wraps within the
        // client width. For example, a 558-pixel client width minus two 8-pixel margins gives a
        // cap of 542.
        Reason_Label.MaximumSize = new Size( ClientSize.Width - Reason_Label.Margin.Horizontal, 0 );
        Reason_Label.AutoSize = true;
    }

    private void TryAgain_Button_Click( object sender, EventArgs e ) {
        _unlicensedDialogResult = UnlicensedDialogResult.TryAgain;
        Close();
    }

    private void ExitPriraTor_Button_Click( object sender, EventArgs e ) {
        _unlicensedDialogResult = UnlicensedDialogResult.ExitPriraTor;
        Close();
    }

    private void Continue_Button_Click( object sender, EventArgs e ) {
        _unlicensedDialogResult = UnlicensedDialogResult.Continue;
        Close();
    }

    private void LocalLicense_Button_Click( object sender, EventArgs e ) {
        _unlicensedDialogResult = UnlicensedDialogResult.UseLocalLicense;
        Close();
    }
}
