/*
 * Startup placement options for dialogs, with Manual as the default zero value.
 */
using System.Windows;

namespace PriraTor.Connectors.Sdk.UI
{
    public enum WindowStartupLocation
    {
        Manual,
        CenterOwner,
        CenterScreen,
        StaggeredParent,

    }
}
