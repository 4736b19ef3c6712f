/*
 * Three result states; Found is 0, the default value.
 */
namespace PriraTor.Desktop.Kfis.UI.Wpf.RegoPointResultSummary
{
    internal enum RegoPointStatus
    {
        Found,
        NotFound,
        Disabled
    }
}
