/*
 * Where a dialog opens: manual, centred, or staggered from parent.
 */
namespace PriraTor.Connectors.Sdk.UI;

public enum WindowStartupLocation
{
    Manual,
    CenterOwner,
    CenterScreen,
    StaggeredParent,
}
