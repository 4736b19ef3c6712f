using MediatR;

using PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.BRILELIN;

/// <summary>
/// Returns the upload template for the specified Integration/Action.
/// </summary>
public class GetIntegrationUploadTemplate : IRequest<IntegrationUploadTemplate>
{
    /// <summary>
    /// Gets the specified Integration's id.
    /// </summary>
    /// <value>
    /// The unique identifier.
    /// </value>
    public string IntegrationId { get; }

    /// <summary>
    /// Gets the selected action identifier.
    /// </summary>
    /// <value>
    /// The action unique identifier.
    /// </value>
    public string ActionId { get; }

    /// <summary>
    /// Both ids are stored unchecked; the handler sends them with no filter context and no client
    /// authorisation.
    /// </summary>
    public GetIntegrationUploadTemplate(string integrationId, string actionId)
    {
        IntegrationId = integrationId;
        ActionId = actionId;
    }
}
