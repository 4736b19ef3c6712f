/*
 * Actions a find-and-replace dialog can end with; Close is the default value zero.
 */
using System.Windows.Forms;
using PriraTor.Core.Documents;
using PriraTor.Core.Documents.Zones;
using PriraTor.Documents.OmrDocuments;
using PriraTor.Drawing.Comparer;

namespace PriraTor.Desktop.Dialogs
{
    internal enum FindReplaceResults
    {
        Close,
        Find,
        FindAll,
        Replace,
        ReplaceAll
    }
}
