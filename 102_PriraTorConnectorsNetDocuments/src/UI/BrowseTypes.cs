/*
 * Defines the item kinds the browse window knows about, as shared static definitions. The
 * constructor passes the given kinds to the base list. When it is called with none, it adds all
 * eight, so an argument-less instance permits every kind.
 */
using System.Linq;
using PriraTor.Integrations.UI.BrowseWindow;

namespace PriraTor.Connectors.NetDocuments.UI;

/// <summary>
/// The kinds of item the NetDocuments browse window shows and the user may pick; made with no kinds, it permits them all.
/// </summary>
public class BrowseTypes : BrowseObjectDefinitions
{
    public static readonly BrowseObjectDefinition ROOT_REPOSITORIES = new BrowseObjectDefinition("Repositories");
    public static readonly BrowseObjectDefinition ROOT_CABINETS = new BrowseObjectDefinition("Cabinets");
    public static readonly BrowseObjectDefinition ROOT_RECENT_WORKSPACES = new BrowseObjectDefinition("Recent Workspaces");
    public static readonly BrowseObjectDefinition REPOSITORY = new BrowseObjectDefinition("Repository");
    public static readonly BrowseObjectDefinition CABINET = new BrowseObjectDefinition("Cabinet");
    public static readonly BrowseObjectDefinition WORKSPACE = new BrowseObjectDefinition("Workspace");
    public static readonly BrowseObjectDefinition FOLDER = new BrowseObjectDefinition("Folder");
    public static readonly BrowseObjectDefinition DOCUMENT = new BrowseObjectDefinition("Document");

    /// <summary>
    /// Any kinds given are passed to the base unchanged; the defaults below are not added alongside
    /// them.
    /// </summary>
    public BrowseTypes(params IBrowseObjectDefinition[] args) : base(args)
    {
        // A params call with no arguments gives an empty array, which takes this branch.
        if (args.Any() is false)
        {
            Add(ROOT_REPOSITORIES);
            Add(ROOT_CABINETS);
            Add(ROOT_RECENT_WORKSPACES);
            Add(REPOSITORY);
            Add(CABINET);
            Add(WORKSPACE);
            Add(FOLDER);
            Add(DOCUMENT);
        }
    }
}
