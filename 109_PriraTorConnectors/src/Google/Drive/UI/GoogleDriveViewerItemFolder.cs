/*
 * Turns a Drive File into a folder entry for the browse window. It has the same Id, MimeType and
 * Owner properties as a document item, but no Size.
 */
using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using System.Collections.Generic;
using System.Linq;
using BrowseTypes = PriraTor.Connectors.Sdk.BrowseTypes;
using File = Google.Apis.Drive.v3.Data.File;

namespace PriraTor.Connectors.Google.Drive.UI;

public class GoogleDriveViewerItemFolder : GoogleDriveViewerItem
{
    #region Constructors

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="folder">Base folder object.</param>
    public GoogleDriveViewerItemFolder(File folder) : base(folder)
    {

    }

    #endregion

    #region Methods

    /// <summary>
    /// Initialise the folder.
    /// </summary>
    public override void Initialise()
    {
        var queryItem = (File)BaseObject;

        Id = queryItem.Id;
        Name = queryItem.Name;
        Properties = new Dictionary<string, object>
        {
            { "Id", queryItem.Id },
            { "MimeType", queryItem.MimeType }, 
            { "Owner", queryItem.Owners?.FirstOrDefault()?.DisplayName },
        };
        // Unlike the document item, a folder uses the FOLDER browse tag and sets ContainerType to
        // Folder.
        Tag = BrowseTypes.FOLDER;
        ContainerType = ContainerTypes.Folder;
    }

    #endregion

}
