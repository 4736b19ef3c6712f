/*
 * Shows the document-type form in CatalogueTypes mode so the user can pick a catalogue type. Root
 * object types, top-level expansion and position come straight from the caller's settings. The
 * form's ActionResult and the selected ID-and-name string are returned as they are.
 */
using PriraTor.Connectors.ObjectiveWebTalkPlus.Common;
using PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Forms.Settings;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.ObjectiveEcmApi;
using System;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Client.Actions;

/// <summary>
/// Browse for Catalogue Document Types using the underlying Objective Document Type Service
/// </summary>
internal class CatalogueTypeBrowseHandler : IDocumentTypeBrowseHandler
{        
    public (ActionResult, string) ShowDialog(IContext context, EcmHttpClient client, DocumentTypeBrowseSettings browse_settings)
    {
        // Prepare form settings
        var settings = new DocTypeBrowseFormSettings()
        {
            BrowseMode = DocumentTypeBrowseModes.CatalogueTypes,
            ExpandTopLevelNodes = browse_settings.ExpandTopLevelNodes,
            FormPosition = browse_settings.FormPosition,
            RootObjectTypes = browse_settings.RootObjectTypes
        };

        // Returns the form's tuple directly, so a cancel or failure result reaches the caller
        // without being changed.
        return ObjectiveHelper.ShowDocumentTypesForm(context, client, settings, ReturnValueTypeEnum.ObjectIdNameString);
    }
}
