/*
 * Base browse-window item for Google Drive objects. It stores the wrapped object and leaves each
 * subclass to fill the display properties from it in Initialise.
 */
using System.Collections.Generic;
using System.Windows.Media;
using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;

namespace PriraTor.Connectors.Google.Drive.UI;

public class GoogleDriveViewerItem : IViewerItem
{
    #region Properties

    public string Id { get; set; }
    public string Name { get; set; }
    public ImageSource Icon { get; set; }
    public Dictionary<string, object> Properties { get; set; }
    public IBrowseObjectDefinition Tag { get; set; }
    public ContainerTypes ContainerType { get; set; }
    public bool CanSelect { get; set; }
    public object BaseObject { get; set; }

    #endregion

    #region Constructors

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="base_object">Base document object.</param>
    public GoogleDriveViewerItem(object base_object)
    {
        BaseObject = base_object;

        // Initialise runs from this constructor after BaseObject is set, so an override can read
        // it. The base version leaves every other property unset.
        Initialise();
    }

    #endregion

    #region Methods

    /// <summary>
    /// Initialise the data.
    /// </summary>
    public virtual void Initialise()
    {

    }

    #endregion

}
