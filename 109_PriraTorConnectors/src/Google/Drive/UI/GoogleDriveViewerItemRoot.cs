/*
 * Wraps a BrowseObjectDefinition as a browse item whose container type is Root.
 */
using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;

namespace PriraTor.Connectors.Google.Drive.UI;

public class GoogleDriveViewerItemRoot : GoogleDriveViewerItem
{
    #region Constructors

    public GoogleDriveViewerItemRoot(BrowseObjectDefinition root_folder) : base(root_folder)
    {

    }

    #endregion

    #region Methods

    /// <summary>
    /// Initialise the root folder.
    /// </summary>
    public override void Initialise()
    {
        BrowseObjectDefinition queryItem = (BrowseObjectDefinition)BaseObject;

        // The Id is the definition's Id rendered as a string, the Description becomes the display
        // name and the definition itself is the tag. No Properties are set.
        Id = $"{queryItem.Id}";
        Name = queryItem.Description;
        Tag = queryItem;
        ContainerType = ContainerTypes.Root;
    }

    #endregion

}
