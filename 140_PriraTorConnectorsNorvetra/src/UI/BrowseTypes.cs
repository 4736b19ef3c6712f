using PriraTor.Integrations.UI.BrowseWindow;

namespace PriraTor.Connectors.Norvetra.UI;

/// <summary>
/// The kinds of NORVETRA object the browse window tags its items with and lets the user pick: the root, RIA
/// and DFA pages, queue types and queues.
/// </summary>
public class BrowseTypes : BrowseObjectDefinitions
{
    public static readonly BrowseObjectDefinition ROOT = new BrowseObjectDefinition("Root");
    public static readonly BrowseObjectDefinition RIA_PAGE = new BrowseObjectDefinition("RiaPage");
    public static readonly BrowseObjectDefinition DFA_PAGE = new BrowseObjectDefinition("DfaPage");
    public static readonly BrowseObjectDefinition QUEUE_TYPE = new BrowseObjectDefinition("QueueType");
    public static readonly BrowseObjectDefinition QUEUE = new BrowseObjectDefinition("Queue");

    public BrowseTypes(params IBrowseObjectDefinition[] args) : base(args)
    {
    }
}
