/*
 * Declares the object kinds a OneDrive browse window can show as shared static definitions, from
 * the Sites and Users roots down to a user, a site, a drive, a folder and a document, each built
 * from its name string.
 */
using PriraTor.Integrations.UI.BrowseWindow;

namespace PriraTor.Connectors.Microsoft.OneDrive.UI
{
    public class BrowseTypes : BrowseObjectDefinitions
    {
        public static readonly BrowseObjectDefinition SITES_ROOT = new BrowseObjectDefinition("Sites");
        public static readonly BrowseObjectDefinition USERS_ROOT = new BrowseObjectDefinition("Users");
        public static readonly BrowseObjectDefinition USER = new BrowseObjectDefinition("User");
        public static readonly BrowseObjectDefinition SITE = new BrowseObjectDefinition("Site");
        public static readonly BrowseObjectDefinition DRIVE = new BrowseObjectDefinition("Drive");
        public static readonly BrowseObjectDefinition FOLDER = new BrowseObjectDefinition("Folder");
        public static readonly BrowseObjectDefinition DOCUMENT = new BrowseObjectDefinition("Document");

        /// <summary>
        /// Hands any given definitions to the base unchanged.
        /// </summary>
        public BrowseTypes(params IBrowseObjectDefinition[] args) : base(args)
        {
        }
    }
}
