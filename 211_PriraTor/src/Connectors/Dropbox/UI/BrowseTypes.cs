using PriraTor.Integrations.UI.BrowseWindow;

namespace PriraTor.Connectors.Dropbox.UI
{
    /// <summary>
    /// The kinds of object the Dropbox browse window shows, and a set of them (what a window lets the user pick).
    /// </summary>
    public class BrowseTypes : BrowseObjectDefinitions
    {
        public static readonly BrowseObjectDefinition ROOT = new BrowseObjectDefinition("Root");
        public static readonly BrowseObjectDefinition FOLDER = new BrowseObjectDefinition("Folder");
        public static readonly BrowseObjectDefinition DOCUMENT = new BrowseObjectDefinition("Document");

        public BrowseTypes(params IBrowseObjectDefinition[] args) : base(args)
        {
        }
    }
}
