/*
 * Turns a Drive API Drive object, imported here as SharedDrive, into a browse entry tagged as a
 * shared drive.
 */
using System.Collections.Generic;
using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using BrowseTypes = PriraTor.Connectors.Sdk.BrowseTypes;
using SharedDrive = Google.Apis.Drive.v3.Data.Drive;

namespace PriraTor.Connectors.Google.Drive.UI;

public class GoogleDriveViewerItemSharedDrive : GoogleDriveViewerItem
{
    #region Constructors

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="drive">Base drive object.</param>
    public GoogleDriveViewerItemSharedDrive(SharedDrive drive) : base(drive)
    {

    }

    #endregion

    #region Methods

    /// <summary>
    /// Initialise the shared drive.
    /// </summary>
    public override void Initialise()
    {
        var queryItem = (SharedDrive)BaseObject;

        Id = queryItem.Id;
        Name = queryItem.Name;
        // Properties hold just Id and Kind. The SHARED_DRIVE tag marks the entry, while
        // ContainerType Folder gives it the same container type as a folder item.
        Properties = new Dictionary<string, object>
        {
            { "Id", queryItem.Id },
            { "Kind", queryItem.Kind }
        };
        Tag = BrowseTypes.SHARED_DRIVE;
        ContainerType = ContainerTypes.Folder;
    }

    #endregion
}
