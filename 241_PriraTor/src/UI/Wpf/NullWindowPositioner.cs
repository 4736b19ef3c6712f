/*
 * A window positioner whose methods do nothing, so windows keep their default placement.
 */
using System.Windows;

namespace PriraTor.UI.Wpf;

public class NullWindowPositioner : IWindowPositioner
{
    public void ApplyPosition(Window window)
    {
    }

    public void RememberPosition(Window window)
    {
    }
}
