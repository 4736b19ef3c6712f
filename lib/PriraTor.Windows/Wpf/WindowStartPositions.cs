namespace PriraTor.Windows.Wpf;

/// <summary>
/// Where a window is placed when it first shows. Callers spell some of these two ways
/// (Centre/Center); each pair is one value.
/// </summary>
public enum WindowStartPositions
{
    Default,
    WindowsDefaultLocation = Default,
    CentreScreen,
    CenterScreen = CentreScreen,
    Center = CentreScreen,
    CentreOwner,
    CenterOwner = CentreOwner,
    CentreParent = CentreOwner,
    OwnerControlCenter = CentreOwner,
    ParentCentreScreen,
    CentreInVisibleScreenArea,
    ScreenArea = CentreInVisibleScreenArea,
    RestoreLastPosition,
}
