/*
 * Wraps NetDocuments API model objects as viewer items for the browse window. The base class
 * stores the wrapped object and calls the virtual Initialise from its constructor. Each subclass
 * limits, through its constructors, which model types it accepts. Its Initialise override
 * pattern-matches BaseObject to copy an id, a name and a Properties dictionary, then sets the
 * icon, the BrowseTypes tag and the container type for that kind of item. The root item instead
 * takes a browse definition and uses that object itself as its tag.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using PriraTor.Connectors.NetDocuments.ApiClients.Models;
using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;

namespace PriraTor.Connectors.NetDocuments.UI
{
    /// <summary>
    ///     Implements an item of the Viewer as used by the NetDocumentsBrowseWindowMediator
    /// </summary>
    /// <seealso cref="PriraTor.Integrations.UI.BrowseWindow.ViewModels.IViewerItem" />
    public class NetDocumentsViewerItem : IViewerItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NetDocumentsViewerItem"/> class.
        /// </summary>
        /// <param name="base_object"></param>
        /// <exception cref="System.ArgumentNullException">base_object</exception>
        public NetDocumentsViewerItem(object base_object)
        {
            // A null object is rejected here, before Initialise runs, so every override's pattern
            // match sees a non-null BaseObject.
            BaseObject = base_object ?? throw new ArgumentNullException("Browse object is null");

            // Initialise is virtual and called from the base constructor, so a subclass override
            // runs before that subclass's own constructor body; overrides must depend only on
            // BaseObject, assigned just above, and the subclass constructors here have empty
            // bodies.
            Initialise();
        }

        /// <summary>
        ///     Gets or sets the id.
        /// </summary>
        /// <value>
        ///     The id.
        /// </value>
        public string Id { get; set; }

        /// <summary>
        ///     Gets or sets the name.
        /// </summary>
        /// <value>
        ///     The name.
        /// </value>
        public string Name { get; set; }

        /// <summary>
        ///     Gets or sets the icon.
        /// </summary>
        /// <value>
        ///     The icon.
        /// </value>
        public ImageSource Icon { get; set; }

        /// <summary>
        ///     Gets or sets the properties.
        /// </summary>
        /// <value>
        ///     The properties.
        /// </value>
        public Dictionary<string, object> Properties { get; set; }

        /// <summary>
        ///     Gets or sets the tag.
        /// </summary>
        /// <value>
        ///     The tag.
        /// </value>
        public IBrowseObjectDefinition Tag { get; set; }

        /// <summary>
        ///     Gets or sets the type of the container.
        /// </summary>
        /// <value>
        ///     The type of the container.
        /// </value>
        public ContainerTypes ContainerType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="PriraTor.Integrations.UI.BrowseWindow.ViewModels.IViewerItem" /> can select.
        /// </summary>
        /// <value>
        ///   <c>true</c> if can select; otherwise, <c>false</c>.
        /// </value>
        public bool CanSelect { get; set; }

        /// <summary>
        ///     Gets or sets the base object.
        /// </summary>
        /// <value>
        ///     The base object.
        /// </value>
        public object BaseObject { get; set; }

        /// <summary>
        /// Initialises this instance.
        /// </summary>
        public virtual void Initialise()
        {
            // Do nothing. Overridden with actual initialisation code.
        }
    }

    /// <summary>
    /// Cabinet item; its three constructors are the only way in, so BaseObject is a
    /// BasicContainerInformation, CabinetInformation or CabinetInfo, each handled by a case in
    /// Initialise.
    /// </summary>
    internal class NetDocumentsViewerItemCabinet : NetDocumentsViewerItem
    {
        public NetDocumentsViewerItemCabinet(BasicContainerInformation cabinet)
            : base(cabinet)
        {
        }

        public NetDocumentsViewerItemCabinet(CabinetInformation cabinet)
            : base(cabinet)
        {
        }

        public NetDocumentsViewerItemCabinet(CabinetInfo cabinet)
            : base(cabinet)
        {
        }

        public override void Initialise()
        {
            switch (BaseObject)
            {
                // A BasicContainerInformation fills Id, Name and Properties only when its Type is
                // Cabinet; for example, one with Type Folder yields an item tagged CABINET whose
                // Id, Name and Properties stay null.
                case BasicContainerInformation cabinet:
                    switch (cabinet.Type)
                    {
                        case BasicContainerInformation.TypeEnum.Cabinet:
                            // A missing id becomes an empty string here and in the Properties
                            // entry, while Name is passed through and may be null.
                            Id = cabinet?.Id ?? "";
                            Name = cabinet?.Name;
                            Properties = new Dictionary<string, object>
                            {
                                { "Id", cabinet?.Id ?? "" }
                            };
                            break;
                    }

                    break;
                // CabinetInfo and CabinetInformation are mapped exactly like the Cabinet branch
                // above.
                case CabinetInfo cabinet:
                    Id = cabinet?.Id ?? "";
                    Name = cabinet?.Name;
                    Properties = new Dictionary<string, object>
                    {
                        { "Id", cabinet?.Id ?? "" }
                    };
                    break;
                case CabinetInformation cabinet:
                    Id = cabinet?.Id ?? "";
                    Name = cabinet?.Name;
                    Properties = new Dictionary<string, object>
                    {
                        { "Id", cabinet?.Id ?? "" }
                    };
                    break;
            }

            // These assignments sit after the switch, so they apply even when no case filled the
            // id and name.
            Icon = NetDocumentsBrowseWindowMediator.CabinetIcon;
            Tag = BrowseTypes.CABINET;
            ContainerType = ContainerTypes.Folder;
        }
    }

    /// <summary>
    /// Document item built from a DocumentModel or a DocumentVersion; Initialise sets neither Icon
    /// nor ContainerType, so both keep their default values.
    /// </summary>
    internal class NetDocumentsViewerItemDocument : NetDocumentsViewerItem
    {
        public NetDocumentsViewerItemDocument(DocumentVersion document)
            : base(document)
        {
        }

        public NetDocumentsViewerItemDocument(DocumentModel document)
            : base(document)
        {
        }

        public override void Initialise()
        {
            switch (BaseObject)
            {
                case DocumentModel document:
                    // A null model or null size formats as 0.
                    var size = Shared.Core.Environment.ByteFormatter.FormatValue(document?.Attributes?.Size ?? 0, Shared.Core.Environment.ByteFormats.Auto, "#,##0", "#,##0.0");
                    // The model keeps its name and size under Attributes; when Attributes is null,
                    // Name, Created By and Extension are null while Size is still the formatted
                    // zero.
                    Id = document?.DocId ?? "";
                    Name = document?.Attributes?.Name;
                    // Size holds the value returned by ByteFormatter rather than the raw byte
                    // count.
                    Properties = new Dictionary<string, object>
                    {
                        { "Id", document?.DocId ?? "" },
                        { "Size", size },
                        { "Created By", document?.Attributes?.CreatedBy },
                        { "Extension", document?.Attributes?.Ext }
                    };
                    break;
                case DocumentVersion document:
                    // DocumentVersion has no null guards: a null Id leaves the item's Id null,
                    // while the "Id" entry in Properties becomes an empty string.
                    var ver_size = Shared.Core.Environment.ByteFormatter.FormatValue(document.Size, Shared.Core.Environment.ByteFormats.Auto, "#,##0", "#,##0.0");
                    Id = document.Id;
                    Name = document.Name;
                    Properties = new Dictionary<string, object>
                    {
                        { "Id", document.Id ?? "" },
                        { "Size", ver_size },
                        { "Created By", document.CreatedBy },
                        { "Extension", document.Extension }
                    };
                    break;
            }

            Tag = BrowseTypes.DOCUMENT;
        }
    }

    /// <summary>
    /// Folder item from a Section, DocumentVersion, DocumentModel or folder-typed
    /// BasicContainerInformation; unlike cabinets and workspaces it sets no Icon.
    /// </summary>
    internal class NetDocumentsViewerItemFolder : NetDocumentsViewerItem
    {
        public NetDocumentsViewerItemFolder(Section section)
            : base(section)
        {
        }

        public NetDocumentsViewerItemFolder(DocumentVersion folder)
            : base(folder)
        {
        }

        public NetDocumentsViewerItemFolder(DocumentModel folder)
            : base(folder)
        {
        }

        public NetDocumentsViewerItemFolder(BasicContainerInformation folder)
            : base(folder)
        {
        }

        public override void Initialise()
        {
            switch (BaseObject)
            {
                case BasicContainerInformation folder:
                    // Only Type Folder fills the fields; any other type leaves Id, Name and
                    // Properties null, though Tag and ContainerType are still set.
                    switch (folder.Type)
                    {
                        case BasicContainerInformation.TypeEnum.Folder:
                            Id = folder.Id ?? "";
                            Name = folder.Name;
                            Properties = new Dictionary<string, object>
                            {
                                { "Id", folder.Id ?? "" }
                            };
                            break;
                    }

                    break;
                case DocumentModel folder:
                    // DocId is copied without a fallback, so only the Properties entry turns a
                    // null DocId into an empty string.
                    Id = folder.DocId;
                    Name = folder.Attributes?.Name;
                    Properties = new Dictionary<string, object>
                    {
                        { "Id", folder.DocId ?? "" }
                    };
                    break;
                case DocumentVersion folder:
                    Id = folder.Id;
                    Name = folder.Name;
                    Properties = new Dictionary<string, object>
                    {
                        { "Id", folder.Id ?? "" }
                    };
                    break;
                // A Section is identified by its EnvId, for both the item Id and the Properties
                // entry.
                case Section folder:
                    Id = folder.EnvId;
                    Name = folder.Name;
                    Properties = new Dictionary<string, object>
                    {
                        { "Id", folder.EnvId ?? "" }
                    };
                    break;
            }

            // Every folder item is tagged FOLDER and marked as a folder container, whichever case
            // ran.
            Tag = BrowseTypes.FOLDER;
            ContainerType = ContainerTypes.Folder;
        }
    }

    /// <summary>
    /// Repository item from a repository-typed BasicContainerInformation or a
    /// RepositoryInformation.
    /// </summary>
    internal class NetDocumentsViewerItemRepository : NetDocumentsViewerItem
    {
        public NetDocumentsViewerItemRepository(BasicContainerInformation repository)
            : base(repository)
        {
        }

        public NetDocumentsViewerItemRepository(RepositoryInformation repository)
            : base(repository)
        {
        }

        public override void Initialise()
        {
            switch (BaseObject)
            {
                case BasicContainerInformation repository:
                    // A Type other than Repository leaves Id, Name and Properties null, yet the
                    // item still gets the repository icon and tag below.
                    switch (repository.Type)
                    {
                        case BasicContainerInformation.TypeEnum.Repository:
                            Id = repository?.Id ?? "";
                            Name = repository?.Name;
                            Properties = new Dictionary<string, object>
                            {
                                { "Id", repository?.Id ?? "" }
                            };
                            break;
                    }

                    break;
                case RepositoryInformation repository:
                    Id = repository?.Id ?? "";
                    Name = repository?.Name;
                    Properties = new Dictionary<string, object>
                    {
                        { "Id", repository.Id ?? "" }
                    };
                    break;
            }

            // The icon is read from a static member of NetDocumentsBrowseWindowMediator.
            Icon = NetDocumentsBrowseWindowMediator.RepositoryIcon;
            Tag = BrowseTypes.REPOSITORY;
            ContainerType = ContainerTypes.Folder;
        }
    }

    /// <summary>
    ///     Implements an item for the Root of the Viewer as used by the NetDocumentsBrowseWindowMediator
    /// </summary>
    /// <seealso cref="PriraTor.Integrations.UI.BrowseWindow.ViewModels.IViewerItem" />
    public class NetDocumentsViewerItemRoot : NetDocumentsViewerItem
    {
        /// <summary>
        /// Initialises a new instance of the <see cref="NetDocumentsViewerItemRoot"/> class.
        /// </summary>
        /// <param name="root_folder"></param>
        public NetDocumentsViewerItemRoot(BrowseObjectDefinition root_folder)
            : base(root_folder)
        {
        }

        /// <summary>
        /// Initialises this instance.
        /// </summary>
        public override void Initialise()
        {
            // The cast throws InvalidCastException if BaseObject is not a BrowseObjectDefinition;
            // the constructor only accepts one, but BaseObject has a public setter and Initialise
            // is public.
            var definition = (BrowseObjectDefinition)BaseObject;
            // Interpolation yields the Id's string form, and an empty string for a null Id; an Id
            // of 3 gives "3".
            Id = $"{definition.Id}";
            Name = definition.Description;
            // Unlike the other items, the tag is the definition object itself rather than a
            // BrowseTypes constant, and no Properties or Icon are set.
            Tag = definition;
            // Among these items only the root is marked Root; the others that set a container type
            // use Folder.
            ContainerType = ContainerTypes.Root;
        }
    }

    /// <summary>
    /// Workspace item from a Section, DocumentVersion, DocumentModel or BasicContainerInformation.
    /// </summary>
    internal class NetDocumentsViewerItemWorkspace : NetDocumentsViewerItem
    {
        public NetDocumentsViewerItemWorkspace(Section section)
            : base(section)
        {
        }

        public NetDocumentsViewerItemWorkspace(DocumentVersion workspace)
            : base(workspace)
        {
        }

        public NetDocumentsViewerItemWorkspace(DocumentModel workspace)
            : base(workspace)
        {
        }

        public NetDocumentsViewerItemWorkspace(BasicContainerInformation workspace)
            : base(workspace)
        {
        }

        public override void Initialise()
        {
            switch (BaseObject)
            {
                case BasicContainerInformation workspace:
                    switch (workspace.Type)
                    {
                        // Three container types map to a workspace item: Workspace,
                        // WorkspaceSearch and Template; any other type leaves Id, Name and
                        // Properties null.
                        case BasicContainerInformation.TypeEnum.Workspace:
                        case BasicContainerInformation.TypeEnum.WorkspaceSearch:
                        case BasicContainerInformation.TypeEnum.Template:
                            Id = workspace.Id ?? "";
                            Name = workspace.Name;
                            Properties = new Dictionary<string, object>
                            {
                                { "Id", workspace.Id ?? "" }
                            };
                            break;
                    }

                    break;
                case DocumentModel workspace:
                    // As for folders, DocId here and EnvId below are copied without a fallback, so
                    // the item Id can be null while the Properties entry is an empty string.
                    Id = workspace.DocId;
                    Name = workspace.Attributes?.Name;
                    Properties = new Dictionary<string, object>
                    {
                        { "Id", workspace.DocId ?? "" }
                    };
                    break;
                case DocumentVersion workspace:
                    Id = workspace.Id;
                    Name = workspace.Name;
                    Properties = new Dictionary<string, object>
                    {
                        { "Id", workspace.Id ?? "" }
                    };
                    break;
                case Section workspace:
                    Id = workspace.EnvId;
                    Name = workspace.Name;
                    Properties = new Dictionary<string, object>
                    {
                        { "Id", workspace.EnvId ?? "" }
                    };
                    break;
            }

            // Icon, tag and container type are set after the switch, so they apply even when the
            // container type matched no case.
            Icon = NetDocumentsBrowseWindowMediator.WorkspaceIcon;
            Tag = BrowseTypes.WORKSPACE;
            ContainerType = ContainerTypes.Folder;
        }
    }
}
