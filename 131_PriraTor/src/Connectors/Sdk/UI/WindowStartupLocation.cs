using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.Sdk.UI
{
    /// <summary>
    /// These are the SDK's own enums, separate from the WPF types of the same name, so the
    /// namespace decides which one a file uses.
    /// </summary>
    public enum WindowState
    {
        Normal,
        Minimized,
        Maximized
    }

    public enum WindowStartupLocation
    {
        Manual,
        CenterOwner,
        CenterScreen,
        StaggeredParent,
        // The name the CyviRel connector (129) uses for CenterOwner.
        CenterParent = CenterOwner,
        // The name the eDocs REST connector (178) uses for CenterOwner.
        Owner = CenterOwner
    }
}
