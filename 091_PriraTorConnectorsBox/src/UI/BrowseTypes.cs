/*
 * Defines three shared browse object kinds, root, folder and document, plus a definitions set that
 * the constructor builds from any number of definitions.
 */
using PriraTor.Integrations.UI.BrowseWindow;

namespace PriraTor.Connectors.Box.UI
{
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
