using System.Collections.Generic;
using PriraTor.Connectors.Shared.Core.Environment;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using Microsoft.Graph;

namespace PriraTor.Connectors.Microsoft.OneDrive.UI;

/// <summary>
/// A single file; it sets no ContainerType, so it keeps the default value.
/// </summary>
public class OneDriveViewerItemDocument(DriveItem document, string user_id = null) : OneDriveViewerItem(document)
{
    public string UserId { get; set; } = user_id;

    public override void Initialise()
    {
        // The Graph size is a long and may be missing; it is formatted as a long, and a null
        // Size leaves the entry empty.
        var drive_item = (DriveItem)BaseObject;

        Id = drive_item.Id;
        Name = drive_item.Name;
        Tag = BrowseTypes.DOCUMENT;
        Properties = new Dictionary<string, object>
        {
            { "MimeType", drive_item.File?.MimeType },
            { "Owner", drive_item.CreatedBy?.User?.DisplayName },
            { "Size", drive_item.Size.HasValue ? ByteFormatter.FormatValue(drive_item.Size.Value, ByteFormats.Auto) : null }
        };
    }
}
