/*
 * Wraps DocuShare Flex search hits as browse window items. The base constructor stores the
 * FoundObject and calls Initialise, which sets Id, Name and Properties before the subclass
 * constructor body runs. Each subclass then sets only Tag and ContainerType, so the document item
 * is the only one of the three with no container type. A separate view model holds the name and
 * command of one context menu entry.
 */
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Media;
using PriraTor.Connectors.DocuShare.Flex.Library.Models;
using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Connectors.DocuShare.Flex.UI
{
    /// <summary>
    /// An item of the browse window (FlexBrowseWindowMediator): a DocuShare Flex object, or a search hit (FoundObject),
    /// named by its title where it has one, else by its handle.
    /// </summary>
    public abstract class DocuShareFlexViewerItem : IViewerItem
    {
        protected DocuShareFlexViewerItem(FoundObject base_object)
        {
            // BaseObject must be set before Initialise runs, because Initialise reads it back as a
            // FoundObject.
            BaseObject = base_object;
            // This is a virtual call from a constructor, so an override runs before the derived
            // constructor body and must not rely on anything that body sets.
            Initialise();
        }

        public string Id { get; set; }
        public string Name { get; set; }
        public ImageSource Icon { get; set; }
        public Dictionary<string, object> Properties { get; set; }
        public IBrowseObjectDefinition Tag { get; set; }
        public ContainerTypes ContainerType { get; set; }
        public bool CanSelect { get; set; }
        public object BaseObject { get; set; }

        public virtual void Initialise()
        {
            var found = (FoundObject)BaseObject;
            // Only Folder and Document carry a Displayable. Any other FoundObject gives null here,
            // and its name falls back to the handle.
            var displayable = found switch
            {
                Folder folder => folder.Displayable,
                Document document => document.Displayable,
                _ => null
            };

            Id = found.Handle;
            // Example: a document whose title is "" gets its Handle as Name, the same string as
            // its Id.
            Name = string.IsNullOrEmpty(displayable?.Title) ? found.Handle : displayable.Title;
            // With no Displayable, Description is still added as a key, with a null value.
            Properties = new Dictionary<string, object>
            {
                { "Handle", found.Handle },
                { "Class", found.Class },
                { "Description", displayable?.Description },
            };
        }
    }

    /// <summary>The folder the browse window starts at.</summary>
    public class DocuShareFlexViewerItemRoot : DocuShareFlexViewerItem
    {
        public DocuShareFlexViewerItemRoot(FoundObject folder) : base(folder)
        {
            Tag = BrowseTypes.FOLDER;
            ContainerType = ContainerTypes.Root;
        }
    }

    /// <summary>A folder: it opens to list its children.</summary>
    public class DocuShareFlexViewerItemFolder : DocuShareFlexViewerItem
    {
        public DocuShareFlexViewerItemFolder(FoundObject folder) : base(folder)
        {
            Tag = BrowseTypes.FOLDER;
            ContainerType = ContainerTypes.Folder;
        }
    }

    /// <summary>A document: it holds no children.</summary>
    public class DocuShareFlexViewerItemDocument : DocuShareFlexViewerItem
    {
        public DocuShareFlexViewerItemDocument(FoundObject document) : base(document)
        {
            Tag = BrowseTypes.DOCUMENT;
            ContainerType = ContainerTypes.None;
        }
    }

    /// <summary>One entry of the browse window's context menu.</summary>
    public class DocuShareFlexViewerContextMenuViewModel : ObservableObject, IViewerContextMenuViewModel
    {
        private string _name;

        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        public ICommand ItemCommand { get; set; }
    }
}
