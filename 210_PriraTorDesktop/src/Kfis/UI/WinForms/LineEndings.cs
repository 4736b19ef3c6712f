/*
 * Choice between LF-only and CR LF line terminators.
 */
namespace PriraTor.Desktop.Kfis.UI.WinForms
{
    internal enum LineEndings
    {
        LF,
        CRLF
    }
}
