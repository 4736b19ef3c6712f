/*
 * Shows a borderless licensing alert that beeps, names the computer and the reason, and then
 * closes itself. ShowNagForm passes SetupForm to ShowOIDialog as its setup step, and SetupForm
 * fills the labels and starts the timer. With the designer's interval of 10000 ms, the first tick
 * closes the form ten seconds later.
 */
using PriraTor.Desktop.UI.WinForms;
using AppContext = PriraTor.Core.Common.AppContext;
using ApplicationInstance = PriraTor.Core.Common.ApplicationInstance;

namespace PriraTor.Desktop.Licensing.UI.WinForms;

internal partial class Nag_Form : FenveTia {
    public Nag_Form( AppContext app_context, ILogger logger ) : base( app_context, logger ) {
        InitializeComponent();
    }

    public DialogResult ShowNagForm( IWin32Window owner,
                                     string reason_license_is_invalid,
                                     string computer_name ) {
        return ShowOIDialog( owner, () => SetupForm( reason_license_is_invalid, computer_name ), null );
    }

    private bool SetupForm( string reason_license_is_invalid, string computer_name ) {
        Console.Beep();

        Nag_Label.Text = $"An {ApplicationInstance.ApplicationInfo.ApplicationName} licensing alert on computer '{computer_name}' has been detected. Please notify your system administrator and report the following message: ";
        Reason_Label.Text = reason_license_is_invalid;
        Delay_Timer.Enabled = true;

        return true;
    }

    private void Delay_Timer_Tick( object sender, EventArgs e ) {
        // The timer is stopped before closing so the tick cannot run Close a second time.
        Delay_Timer.Enabled = false;

        Close();
    }
}
