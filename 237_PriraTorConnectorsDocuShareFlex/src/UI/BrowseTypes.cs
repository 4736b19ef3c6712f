using PriraTor.Integrations.UI.BrowseWindow;

namespace PriraTor.Connectors.DocuShare.Flex.UI
{
    /// <summary>
    /// The kinds of DocuShare Flex object the browse window tags its items with and lets the user pick.
    /// </summary>
    public class BrowseTypes : BrowseObjectDefinitions
    {
        public static readonly BrowseObjectDefinition FOLDER = new BrowseObjectDefinition("Folder");
        public static readonly BrowseObjectDefinition DOCUMENT = new BrowseObjectDefinition("Document");

        public BrowseTypes(params IBrowseObjectDefinition[] args) : base(args)
        {
        }
    }
}
