/*
 * Defines the view models the browse window shows for Dropbox metadata: a plain context menu
 * entry, and a base viewer item with document, folder and root subclasses. The base constructor
 * stores the wrapped object and calls the virtual Initialise, where each subclass casts that
 * object and fills Id, Name, Tag and, for containers, ContainerType. Documents cast to
 * FileMetadata and folders and roots to FolderMetadata, so passing the wrong metadata type throws
 * InvalidCastException.
 */
using Dropbox.Api.Files;
using PriraTor.Connectors.Dropbox.Library;
using PriraTor.Connectors.Shared.Core.Environment;
using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using PriraTor.UI.Wpf.Framework;
using System.Windows.Input;

namespace PriraTor.Connectors.Dropbox.UI
{
    public class DropboxViewerContextMenuViewModel : IViewerContextMenuViewModel
    {
        public string Name { get; set; }

        public ICommand ItemCommand { get; set; }
    }

    public class DropboxViewerItem : IViewerItem
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public System.Windows.Media.ImageSource Icon { get; set; }

        public Dictionary<string, object> Properties { get; set; }

        public IBrowseObjectDefinition Tag { get; set; }

        public ContainerTypes ContainerType { get; set; }

        public bool CanSelect { get; set; }

        public object BaseObject { get; set; }

        /// <summary>
        /// Initialise is a virtual call made from this constructor, so the override runs before the
        /// subclass constructor body and before object initialisers such as CanSelect are applied.
        /// </summary>
        public DropboxViewerItem(object base_object)
        {
            BaseObject = base_object;
            Initialise();
        }

        public virtual void Initialise()
        {

        }
    }
    public class DropboxViewerItemDocument : DropboxViewerItem
    {
        public DropboxViewerItemDocument(object document) : base(document)
        {
        }

        /// <summary>
        /// Documents leave ContainerType at its default value, and they are the only items that
        /// fill Properties.
        /// </summary>
        public override void Initialise()
        {
            var document = (FileMetadata)BaseObject;

            Id = document.Id;
            Name = document.Name;
            Properties = new Dictionary<string, object>()
            {
                { "Size", ByteFormatter.FormatValue((long)document.Size, ByteFormats.Auto, "#,##0", "#,##0.0") },
            };
            Tag = BrowseTypes.DOCUMENT;
        }
    }

    public class DropboxViewerItemFolder : DropboxViewerItem
    {
        public DropboxViewerItemFolder(object folder) : base(folder)
        {
        }

        /// <summary>
        /// Folders leave Properties null.
        /// </summary>
        public override void Initialise()
        {
            var folder = (FolderMetadata)BaseObject;

            Id = folder.Id;
            Name = folder.Name;
            Tag = BrowseTypes.FOLDER;
            ContainerType = ContainerTypes.Folder;
        }
    }

    public class DropboxViewerItemRoot : DropboxViewerItem
    {
        public DropboxViewerItemRoot(object root_folder) : base(root_folder)
        {
        }

        public override void Initialise()
        {
            // Casting null succeeds, so a null root gives a null Id and the name "Root". This is
            // the case GotoRootFolderAsync produces when its last fetch returns no folder.
            var root = (FolderMetadata)BaseObject;

            Id = root?.Id;
            Name = root?.Name ?? "Root";
            Tag = BrowseTypes.ROOT;
            ContainerType = ContainerTypes.Root;
        }
    }

}
