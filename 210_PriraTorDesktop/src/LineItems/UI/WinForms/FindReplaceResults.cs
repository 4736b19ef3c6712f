/*
 * The find or replace action chosen, with Close as value 0.
 */
namespace PriraTor.Desktop.LineItems.UI.WinForms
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
