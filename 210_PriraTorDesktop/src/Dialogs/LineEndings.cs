/*
 * Line ending styles: LF alone, or CR followed by LF.
 */
using PriraTor.Desktop.Dialogs;
using System.Windows.Forms;

namespace PriraTor.Desktop.Dialogs
{
    internal enum LineEndings
    {
        LF,
        CRLF
    }
}
