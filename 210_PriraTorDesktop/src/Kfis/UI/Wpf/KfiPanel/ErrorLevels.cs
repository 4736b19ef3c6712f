/*
 * Two severities; Error is 0, the default value.
 */
namespace PriraTor.Desktop.Kfis.UI.Wpf.KfiPanel
{
    internal enum ErrorLevels
    {
        Error,
        Warning,
    }
}
