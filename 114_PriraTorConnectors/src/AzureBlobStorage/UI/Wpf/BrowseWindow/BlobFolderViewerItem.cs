/*
 * Record implementing the browse window's viewer item with required, settable properties. The
 * presenter creates it for folders, and its Id holds the folder's blob prefix, which is read back
 * to list that folder's children. Initialise does nothing.
 */
using System.Text.Json;
using System.Windows.Media;

using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;

namespace PriraTor.Connectors.AzureBlobStorage.UI.Wpf.BrowseWindow;

public record BlobFolderViewerItem : IViewerItem
{
    public required string Id { get; set; }

    public required string Name { get; set; }

    public required ImageSource Icon { get; set; }

    public required Dictionary<string, Object> Properties { get; set; }

    public required IBrowseObjectDefinition Tag { get; set; }

    public required ContainerTypes ContainerType { get; set; }

    public required bool CanSelect { get; set; }

    public required object BaseObject { get; set; }

    public void Initialise()
    {
        return;
    }
}
