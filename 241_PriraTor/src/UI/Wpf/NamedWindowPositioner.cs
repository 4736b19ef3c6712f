/*
 * Positions a dialog from the position saved under its name in the shared store and saves its
 * position back under the same name.
 */
using System;
using PriraTor.Connectors.Sdk.UI;
using WindowPosition = PriraTor.Connectors.Sdk.UI.WindowPosition;
using WindowStartupLocation = PriraTor.Connectors.Sdk.UI.WindowStartupLocation;
using GlobalWindowPositionStore = PriraTor.Connectors.Shared.UI.GlobalWindowPositionStore;
using System.Windows;

namespace PriraTor.UI.Wpf;

internal sealed class NamedWindowPositioner(string name, IWindowManager window_manager, GlobalWindowPositionStore position_store, nint owner_window_handle) : IWindowPositioner
{
    private readonly string _name = name;
    private readonly IWindowManager _windowManager = window_manager;
    private readonly GlobalWindowPositionStore _positionStore = position_store;
    private readonly nint _ownerWindowHandle = owner_window_handle;

    public void ApplyPosition(Window window)
    {
        // With nothing saved under this name, a default WindowPosition is passed on.
        WindowPosition windowPosition = _positionStore.Get(_name) ?? new WindowPosition();

        // The owner handle and CenterOwner are handed to the window manager along with the saved
        // position.
        _windowManager.PositionDialog(window, windowPosition, _ownerWindowHandle, WindowStartupLocation.CenterOwner, default);
    }

    public void RememberPosition(Window window)
    {
        // Reads the current position from the window manager and overwrites the stored entry for
        // this name.
        var position = _windowManager.GetDialogPosition(window);

        _positionStore.Set(_name, position);
    }
}
