/*
 * Startup placements: manual, centred on owner or screen, or staggered from the parent.
 */
namespace PriraTor.Connectors.Sdk.UI;

public enum WindowStartupLocation
{
    Manual,
    CenterOwner,
    CenterScreen,
    StaggeredParent
}
