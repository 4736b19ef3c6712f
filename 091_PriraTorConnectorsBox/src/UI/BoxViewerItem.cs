using System.Collections.Generic;
using System.Windows.Media;
using PriraTor.Connectors.Shared.Core.Environment;
using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using Box.V2.Models;

namespace PriraTor.Connectors.Box.UI
{
    /// <summary>
    /// Base viewer item whose constructor calls the virtual Initialise, so derived overrides run
    /// before their own constructor bodies and must read only BaseObject.
    /// </summary>
    public class BoxViewerItem : IViewerItem
    {
        /// <summary>
        /// The Id of the item.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// The name of the item to be displayed.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Optionally an icon/image of the item
        /// </summary>
        public ImageSource Icon { get; set; }

        /// <summary>
        /// Optional set of properties to display.
        /// </summary>
        public Dictionary<string, object> Properties { get; set; }

        /// <summary>
        /// The tag of the associated object to use in searches.
        /// </summary>
        public IBrowseObjectDefinition Tag { get; set; }

        /// <summary>
        /// The container type of the item.
        /// </summary>
        public ContainerTypes ContainerType { get; set; }

        /// <summary>
        /// Determines if the item can be selected.
        /// </summary>
        public bool CanSelect { get; set; }

        /// <summary>
        /// The base object that this viewer item has been created from.
        /// </summary>
        public object BaseObject { get; set; }

        public BoxViewerItem(object base_object)
        {
            BaseObject = base_object;

            Initialise();
        }

        public virtual void Initialise()
        {
        }
    }

    public class BoxViewerItemDocument : BoxViewerItem
    {
        public BoxViewerItemDocument(object document) : base(document)
        {
        }

        public override void Initialise()
        {
            // The cast throws when the base object is not a BoxFile, so this type must only wrap
            // files.
            var doc = (BoxFile)BaseObject;

            Id = doc.Id;
            Name = doc.Name;

            if (doc.Size != null)
            {
                Properties = new Dictionary<string, object>() 
                { 
                    { "Size", ByteFormatter.FormatValue(doc.Size.Value, ByteFormats.Auto,"#,##0", "#,##0.0") } 
                };
            }

            Tag = BrowseTypes.DOCUMENT;
        }
    }

    public class BoxViewerItemFolder : BoxViewerItem
    {
        public BoxViewerItemFolder(object folder) : base(folder)
        {
        }

        public override void Initialise()
        {
            var folder = (BoxFolder)BaseObject;

            Id = folder.Id;
            Name = folder.Name;

            Tag = BrowseTypes.FOLDER;
            ContainerType = ContainerTypes.Folder;
        }
    }

    public class BoxViewerItemRoot : BoxViewerItem
    {
        public BoxViewerItemRoot(object root_folder) : base(root_folder)
        {
        }

        public override void Initialise()
        {
            var root_folder = (BoxFolder)BaseObject;

            Id = root_folder?.Id;
            // Allows a null folder, which GotoRootFolderAsync can pass when the start folder could
            // not be read.
            Name = root_folder?.Name ?? "Root";

            Tag = BrowseTypes.ROOT;
            ContainerType = ContainerTypes.Root;
        }
    }
}
