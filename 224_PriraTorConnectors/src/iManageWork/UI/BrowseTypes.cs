/*
 * Defines the named browse node kinds for the iManage Work browse window as shared static
 * instances, and registers them when no definitions are passed in. Any definitions the caller
 * supplies go to the base class unchanged, and the defaults are then skipped.
 */
using PriraTor.Integrations.UI.BrowseWindow;
using System.Linq;

namespace PriraTor.Connectors.iManageWork.UI;

public class BrowseTypes : BrowseObjectDefinitions
{
    /// <summary>
    /// Each definition is a single shared static instance, so every BrowseTypes object registers
    /// the same objects and callers can refer to them through these fields.
    /// </summary>
    public static readonly BrowseObjectDefinition ROOT = new BrowseObjectDefinition("Root");
    public static readonly BrowseObjectDefinition ROOT_RECENT_CLIENTS = new BrowseObjectDefinition("Recent Clients");
    public static readonly BrowseObjectDefinition ROOT_RECENT_MATTERS = new BrowseObjectDefinition("Recent Matters");
    public static readonly BrowseObjectDefinition ROOT_MY_MATTERS = new BrowseObjectDefinition("My Matters");
    public static readonly BrowseObjectDefinition ROOT_CLIENTS = new BrowseObjectDefinition("Clients");
    public static readonly BrowseObjectDefinition ROOT_MATTERS = new BrowseObjectDefinition("Matters");
    public static readonly BrowseObjectDefinition ROOT_FAVOURITES = new BrowseObjectDefinition("Favourites");
    public static readonly BrowseObjectDefinition CUSTOM = new BrowseObjectDefinition("Custom");
    public static readonly BrowseObjectDefinition CLIENT = new BrowseObjectDefinition("Client");
    public static readonly BrowseObjectDefinition MATTER = new BrowseObjectDefinition("Matter");
    public static readonly BrowseObjectDefinition WORKSPACE = new BrowseObjectDefinition("Workspace");
    public static readonly BrowseObjectDefinition FOLDER = new BrowseObjectDefinition("Folder");
    public static readonly BrowseObjectDefinition DOCUMENT = new BrowseObjectDefinition("Document");

    public BrowseTypes(params IBrowseObjectDefinition[] args) : base(args)
    {
        // Defaults are added only when the argument list is empty; passing even one definition
        // leaves out the whole default set.
        if (args.Any() is false)
        {
            Add(ROOT);
            Add(FOLDER);
            Add(DOCUMENT);

            Add(ROOT);
            Add(ROOT_RECENT_CLIENTS);
            Add(ROOT_RECENT_MATTERS);
            Add(ROOT_MY_MATTERS);
            Add(ROOT_CLIENTS);
            Add(ROOT_MATTERS);
            Add(ROOT_FAVOURITES);
            Add(CUSTOM);
            Add(CLIENT);
            Add(MATTER);
            Add(WORKSPACE);
            Add(FOLDER);
            Add(DOCUMENT);
        }
    }
}
