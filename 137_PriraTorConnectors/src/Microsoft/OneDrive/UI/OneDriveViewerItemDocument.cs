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
        // The Graph size is a long; casting to int wraps for files of 2 GiB or more, and a null
        // Size throws here.
        var drive_item = (DriveItem)BaseObject;

        Id = drive_item.Id;
        Name = drive_item.Name;
        Tag = BrowseTypes.DOCUMENT;
        Properties = new Dictionary<string, object>
        {
            { "MimeType", drive_item.File?.MimeType },
            { "Owner", drive_item.CreatedBy?.User?.DisplayName },
            { "Size", ByteFormatter.FormatValue((int)drive_item.Size, ByteFormats.Auto) }
        };
    }
}
