/*
 * Window states kept in shared code and read and written through IDialog.WindowState.
 */
namespace PriraTor.Connectors.Sdk.UI;

/// <summary>
/// Used to keep value in shared code
/// </summary>
public enum WindowState
{
    Normal,
    Minimized,
    Maximized
}
