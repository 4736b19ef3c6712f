/*
 * Window states fixed at 0, 1 and 2: normal, minimised, maximised.
 */
namespace PriraTor.Connectors.Sdk.UI;

public enum WindowState
{
    Normal = 0,
    Minimized = 1,
    Maximized = 2
}
