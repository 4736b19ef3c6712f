/*
 * Turns a Drive File into a document entry for the browse window, tagged with the SDK's document
 * browse type.
 */
using PriraTor.Connectors.Shared.Core.Environment;
using PriraTor.Integrations.UI.BrowseWindow;
using System.Collections.Generic;
using System.Linq;
using BrowseTypes = PriraTor.Connectors.Sdk.BrowseTypes;
using File = Google.Apis.Drive.v3.Data.File;

namespace PriraTor.Connectors.Google.Drive.UI;

public class GoogleDriveViewerItemDocument : GoogleDriveViewerItem
{
    #region Constructors

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="document">Base document object.</param>
    public GoogleDriveViewerItemDocument(File document) : base(document)
    {

    }

    #endregion

    #region Methods

    /// <summary>
    /// Initialise the document.
    /// </summary>
    public override void Initialise()
    {
        var queryItem = (File)BaseObject;

        Id = queryItem.Id;
        Name = queryItem.Name;
        // Owner is the first owner's display name, or null when Owners is null or empty. A missing
        // Size counts as zero before ByteFormatter formats it with ByteFormats.Auto and the two
        // number patterns.
        Properties = new Dictionary<string, object>
        {
            { "Id", queryItem.Id },
            { "MimeType", queryItem.MimeType }, 
            { "Owner", queryItem.Owners?.FirstOrDefault()?.DisplayName },
            { "Size", ByteFormatter.FormatValue(queryItem.Size.GetValueOrDefault(), ByteFormats.Auto, "#,##0", "#,##0.0") }
        };
        Tag = BrowseTypes.DOCUMENT;
    }

    #endregion

}
