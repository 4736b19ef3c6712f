/*
 * A mutable record implementing IViewerItem that carries one blob entry's display data for the WPF
 * browse window. Record equality compares Properties, Icon and Tag by reference.
 */
using System.Collections.Generic;
using System.Windows.Media;
using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;

namespace PriraTor.Connectors.AzureBlobStorage.UI.Wpf.BrowseWindow
{
    public record BlobFileViewerItem : IViewerItem
    {
        public required string Id { get; set; }
        public required string Name { get; set; }
        public required ImageSource Icon { get; set; }
        public required Dictionary<string, object> Properties { get; set; }
        public required IBrowseObjectDefinition Tag { get; set; }
        public required ContainerTypes ContainerType { get; set; }
        public required bool CanSelect { get; set; }
        public required object BaseObject { get; set; }

        /// <summary>
        /// Empty, so the item needs no setup after its properties are set.
        /// </summary>
        public void Initialise()
        {
        }
    }
}
