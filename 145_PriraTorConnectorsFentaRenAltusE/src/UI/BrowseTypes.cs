/*
 * Defines the four object kinds this connector browses. Viewer items use them as tags, and a
 * BrowseTypes instance built from any subset lists which kinds may be selected or searched.
 */
using PriraTor.Integrations.UI.BrowseWindow;

namespace PriraTor.Connectors.FentaRen.AltusEcm.UI
{
    public class BrowseTypes : BrowseObjectDefinitions
    {
        public static readonly BrowseObjectDefinition ROOT = new BrowseObjectDefinition("Root");
        public static readonly BrowseObjectDefinition FOLDER = new BrowseObjectDefinition("Folder");
        public static readonly BrowseObjectDefinition RECORD = new BrowseObjectDefinition("Record");
        public static readonly BrowseObjectDefinition ATTACHMENT = new BrowseObjectDefinition("Attachment");

        public BrowseTypes(params BrowseObjectDefinition[] args) : base(args)
        {
        }
    }
}
