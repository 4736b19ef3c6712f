using PriraTor.Integrations.UI.BrowseWindow;

namespace PriraTor.Connectors.Leap.UI;

/// <summary>
/// The kinds of LEAP object the browse window tags its items with and lets the user pick: the matters root, a
/// matter and a folder of a matter.
/// </summary>
public class BrowseTypes : BrowseObjectDefinitions
{
    public static readonly BrowseObjectDefinition ROOT_MATTERS = new BrowseObjectDefinition("Matters");
    public static readonly BrowseObjectDefinition MATTER = new BrowseObjectDefinition("Matter");
    public static readonly BrowseObjectDefinition FOLDER = new BrowseObjectDefinition("Folder");

    public BrowseTypes(params IBrowseObjectDefinition[] args) : base(args)
    {
    }
}
