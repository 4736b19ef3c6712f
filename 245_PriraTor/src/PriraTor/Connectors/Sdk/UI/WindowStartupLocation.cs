namespace PriraTor.Connectors.Sdk.UI
{
    /// <summary>
    /// Where a dialog first appears when no saved position is applied.
    /// </summary>
    public enum WindowStartupLocation
    {
        // use the actual window position
        Manual,
        // center on the parent
        CenterOwner,
        // center of the primary screen
        CenterScreen,
        // offset from the parent topleft corner
        StaggeredParent,
    }
}
