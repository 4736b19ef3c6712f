/*
 * Dialog window states, with Normal as the default zero value.
 */
namespace PriraTor.Connectors.Sdk.UI
{
    public enum WindowState
    {
        Normal,
        Minimized,
        Maximized
    }
}
