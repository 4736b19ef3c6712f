/*
 * A window's size state: normal, minimized or maximized.
 */
namespace PriraTor.Connectors.Sdk.UI;

public enum WindowState
{
    Normal,
    Minimized,
    Maximized,
}
