/*
 * Wraps the connector's model objects in items the browse window can show. The base constructor
 * stores the model object and then calls the virtual Initialise. There each subclass copies the
 * id, name, properties, tag and container type from that object. Because Initialise casts to the
 * model type, each subclass accepts only its own model type or null.
 */
using PriraTor.Connectors.FentaRen.AltusEcm.Library.Models.Read;
using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using System.Collections.Generic;
using System.Windows.Media;

namespace PriraTor.Connectors.FentaRen.AltusEcm.UI
{
    public class AltusEcmViewerItem : IViewerItem
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public ImageSource Icon { get; set; }
        public Dictionary<string, object> Properties { get; set; }
        public IBrowseObjectDefinition Tag { get; set; }
        public ContainerTypes ContainerType { get; set; }
        public bool CanSelect { get; set; } = false;
        public object BaseObject { get; set; }

        /// <summary>
        /// Initialise runs inside the base constructor, before object initializers such as the
        /// CanSelect set in FromObject, so overrides may rely only on BaseObject.
        /// </summary>
        public AltusEcmViewerItem(object base_object)
        {
            BaseObject = base_object;
            Initialise();
        }

        public virtual void Initialise() { }
    }

    public class AltusEcmViewerItemRoot : AltusEcmViewerItem
    {
        public AltusEcmViewerItemRoot(object root_folder = null)
            : base(root_folder)
        { }

        /// <summary>
        /// With no folder, as in the breadcrumb root, Id is null and Name falls back to "Root".
        /// </summary>
        public override void Initialise()
        {
            var folder = (Folder)BaseObject;

            Id = folder?.RecId;
            Name = folder?.FolderName ?? "Root";

            Tag = BrowseTypes.ROOT;
            ContainerType = ContainerTypes.Root;
        }
    }

    public class AltusEcmViewerItemFolder : AltusEcmViewerItem
    {
        public AltusEcmViewerItemFolder(object folder)
            : base(folder)
        { }

        /// <summary>
        /// Properties is left null for folders and the root.
        /// </summary>
        public override void Initialise()
        {
            var folder = (Folder)BaseObject;

            Id = folder?.RecId;
            Name = folder?.FolderName ?? "";

            Tag = BrowseTypes.FOLDER;
            ContainerType = ContainerTypes.Folder;
        }
    }

    public class AltusEcmViewerItemRecord : AltusEcmViewerItem
    {
        public AltusEcmViewerItemRecord(object document)
            : base(document)
        { }

        public override void Initialise()
        {
            var record = (Record)BaseObject;

            Id = record?.RecId;
            Name = record?.Summary ?? "";
            Properties = new Dictionary<string, object>
            {
                { "MimeType", record?.MimeType },
                { "Owner", record?.SecurityOwnerDisplay ?? "" }
            };

            Tag = BrowseTypes.RECORD;
            // A record is marked as a folder-type container so the window can open it; the
            // mediator then lists its attachments.
            ContainerType = ContainerTypes.Folder;
        }
    }

    public class AltusEcmViewerItemAttachment : AltusEcmViewerItem
    {
        public AltusEcmViewerItemAttachment(object attachment)
            : base(attachment)
        { }

        public override void Initialise()
        {
            var attachment = (Attachment)BaseObject;

            Id = attachment?.RecId;
            Name = attachment?.Name ?? "";
            Properties = new Dictionary<string, object>
            {
                { "MimeType", attachment?.MimeType },
            };

            // No ContainerType is set, so attachments keep the enum's default value.
            Tag = BrowseTypes.ATTACHMENT;
        }
    }
}
