/*
 * Dialog outcomes; Error is -1 and NotSet is 0, then TryAgain 1 through UseLocalLicense 4.
 */
namespace PriraTor.Desktop.Licensing.UI.WinForms
{
    internal enum UnlicensedDialogResult
    {
        Error = -1,
        NotSet = 0,
        TryAgain,
        ExitPriraTor,
        Continue,
        UseLocalLicense
    }
}
