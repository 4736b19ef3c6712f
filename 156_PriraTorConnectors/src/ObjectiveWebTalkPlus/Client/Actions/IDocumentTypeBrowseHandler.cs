using PriraTor.Connectors.Sdk.Client;
using PriraTor.ObjectiveEcmApi;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Client.Actions;

/// <summary>
/// Manages the displaying of the document types browse dialog
/// </summary>
internal interface IDocumentTypeBrowseHandler
{
    /// <summary>
    /// Shows the browse dialog and returns the name of the user selection
    /// </summary>
    /// <param name="context">Indicates the caller context</param>
    /// <param name="client">The instance of the HttpEcmClient to use for API calls</param>
    /// <param name="browse_settings">The required browse settings</param>
    (ActionResult, string) ShowDialog (IContext context, EcmHttpClient client, DocumentTypeBrowseSettings browse_settings);
}
