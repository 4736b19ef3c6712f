/*
 * Shows the document-type form in DocumentTypes mode. Root object types, top-level expansion and
 * position pass straight through from the caller's settings. The user's choice comes back with the
 * form's ActionResult as an ID-and-name string.
 */
using PriraTor.Connectors.ObjectiveWebTalkPlus.Common;
using PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Forms.Settings;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.ObjectiveEcmApi;
using System;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Client.Actions;

/// <summary>
/// Browse for Document Type using the underlying Objective Document Type Service
/// </summary>
internal class DocumentTypeBrowseHandler : IDocumentTypeBrowseHandler
{
    public (ActionResult, string) ShowDialog(IContext context, EcmHttpClient client, DocumentTypeBrowseSettings browse_settings)
    {
        // Prepare form settings
        var settings = new DocTypeBrowseFormSettings()
        {
            BrowseMode = DocumentTypeBrowseModes.DocumentTypes,
            ExpandTopLevelNodes = browse_settings.ExpandTopLevelNodes,
            FormPosition = browse_settings.FormPosition,
            RootObjectTypes = browse_settings.RootObjectTypes
        };

        // Returns the form's tuple unchanged, so callers see its cancel or failure result
        // directly.
        return ObjectiveHelper.ShowDocumentTypesForm(context, client, settings, ReturnValueTypeEnum.ObjectIdNameString);
    }
}
