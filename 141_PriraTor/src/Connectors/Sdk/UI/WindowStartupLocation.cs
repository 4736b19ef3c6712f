namespace PriraTor.Connectors.Sdk.UI;

/// <summary>
///     Describes where to position a window when using <see cref="IWindowManager" />.
/// </summary>
/// <remarks>
///     This mirrors the WPF enumeration of the same name and adds an additional <see cref="Manual" /> option to support
///     position a dialog using <see cref="IWindowManager.PositionDialog(System.Windows.Forms.Form,WindowPosition,nint,WindowStartupLocation,System.Drawing.Rectangle)" />
/// </remarks>
public enum WindowStartupLocation
{
    /// <summary>
    ///     You explicitly set the window location.<br />
    ///     When using <see cref="IWindowManager" />, you provide an explicit <see cref="WindowPosition" />
    /// </summary>
    Manual = 0,

    /// <summary>
    ///     The center of the dialog is aligned with the center of the owner.
    /// </summary>
    CenterOwner = 1,

    /// <summary>
    ///     The center of the dialog is aligned with the center of the screen.
    /// </summary>
    CenterScreen = 2,

    /// <summary>
    ///     The top-left corner of the dialog is offset from the top-left corner of the owner.
    /// </summary>
    StaggeredParent = 3
}

/// <summary>
///     Describes the state of a window when using <see cref="IWindowManager"/>.
/// </summary>
public enum WindowState
{
    /// <summary>
    ///     The window is in the normal state.
    /// </summary>
    Normal,

    /// <summary>
    ///     The window is minimized.
    /// </summary>
    /// <remarks>
    /// It is important to note that when returning the <see cref="WindowPosition"/> of a minimized, that the size and location returned is not the same as it would be if
    /// restored the normal state within the application. Instead, it returns the size and location as if the window were moved to the big screen and set to normal.
    /// This can have undesirable outcomes if used in the wrong context and should not be used instead of the <see cref="Normal"/> or <see cref="Maximized"/> states
    /// without considering what the expectation will be when the window is restored.
    /// </remarks>
    Minimized,

    /// <summary>
    ///     The window is maximized.
    /// </summary>
    Maximized
}
