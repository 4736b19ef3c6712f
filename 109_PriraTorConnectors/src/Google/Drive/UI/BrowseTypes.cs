using PriraTor.Integrations.UI.BrowseWindow;

namespace PriraTor.Connectors.Sdk
{
    /// <summary>
    /// The Google Drive browse window's node kinds: the My Drive and Shared Drives roots, shared drives, folders and
    /// documents. Items are tagged with them, and selection and search scope are tested against them.
    /// </summary>
    public class BrowseTypes : BrowseObjectDefinitions
    {
        public static readonly BrowseObjectDefinition ROOT_MY_DRIVE = new BrowseObjectDefinition("My Drive");
        public static readonly BrowseObjectDefinition ROOT_SHARED_DRIVES = new BrowseObjectDefinition("Shared Drives");
        public static readonly BrowseObjectDefinition SHARED_DRIVE = new BrowseObjectDefinition("Shared Drive");
        public static readonly BrowseObjectDefinition FOLDER = new BrowseObjectDefinition("Folder");
        public static readonly BrowseObjectDefinition DOCUMENT = new BrowseObjectDefinition("Document");

        public BrowseTypes(params IBrowseObjectDefinition[] args) : base(args)
        {
        }
    }
}

namespace PriraTor.Connectors.Google.Drive
{
    /// <summary>
    /// The same definitions under the name the connector's UI and actions use without a using of the SDK namespace.
    /// </summary>
    public class BrowseTypes : PriraTor.Connectors.Sdk.BrowseTypes
    {
        public BrowseTypes(params IBrowseObjectDefinition[] args) : base(args)
        {
        }
    }
}
