/*
 * Shows the document-type form in Fields mode so the user can pick a catalogue field. The caller's
 * root types, expansion flag and position pass through unchanged, and the form's result comes back
 * with an ID-and-name string. It matches the other document-type handlers except for the browse
 * mode.
 */
using PriraTor.Connectors.ObjectiveWebTalkPlus.Common;
using PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Forms.Settings;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.ObjectiveEcmApi;
using System;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Client.Actions;

/// <summary>
/// Browse for Catalogue Document Type Fields using the underlying Objective Document Type Service
/// </summary>
internal class CatalogueFieldBrowseHandler : IDocumentTypeBrowseHandler
{
    public (ActionResult, string) ShowDialog(IContext context, EcmHttpClient client, DocumentTypeBrowseSettings browse_settings)
    {
        // Prepare form settings
        var settings = new DocTypeBrowseFormSettings()
        {
            BrowseMode = DocumentTypeBrowseModes.Fields,
            ExpandTopLevelNodes = browse_settings.ExpandTopLevelNodes,
            FormPosition = browse_settings.FormPosition,
            RootObjectTypes = browse_settings.RootObjectTypes
        };

        // The chosen value comes back as an ID-and-name string, not a name alone.
        return ObjectiveHelper.ShowDocumentTypesForm(context, client, settings, ReturnValueTypeEnum.ObjectIdNameString);
    }
}
