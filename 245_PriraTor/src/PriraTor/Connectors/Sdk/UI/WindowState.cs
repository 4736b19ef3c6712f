/*
 * Display states of a window: normal, minimized or maximized.
 */
namespace PriraTor.Connectors.Sdk.UI
{
    public enum WindowState
    {
        Normal,
        Minimized,
        Maximized,
    }
}
