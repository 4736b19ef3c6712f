/*
 * Declares five shared, named browse object definitions: collection root, folder root, collection,
 * folder and document. It also provides a constructor that hands whatever definitions it receives
 * to the base class.
 */
using PriraTor.Integrations.UI.BrowseWindow;

namespace PriraTor.Integrations.UI.Wpf.BrowseWindow.Designer.Mediators
{
    public class DesignBrowseTypes : BrowseObjectDefinitions
    {
        public static readonly BrowseObjectDefinition COLLECTION_ROOT = new BrowseObjectDefinition("CollectionRoot");
        public static readonly BrowseObjectDefinition FOLDER_ROOT = new BrowseObjectDefinition("FolderRoot");
        public static readonly BrowseObjectDefinition COLLECTION = new BrowseObjectDefinition("Collection");
        public static readonly BrowseObjectDefinition FOLDER = new BrowseObjectDefinition("Folder");
        public static readonly BrowseObjectDefinition DOCUMENT = new BrowseObjectDefinition("Document");

        /// <summary>
        /// The static fields are not added to args automatically; called with no arguments, params
        /// gives the base an empty array.
        /// </summary>
        public DesignBrowseTypes(params IBrowseObjectDefinition[] args) : base(args)
        {
        }

    }
}
