using MediatR;

using PriraTor.IntegrationServices.Client;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.BRILELIN;

/// <summary>
/// Returns all the uploadable actions available for this instance.
/// </summary>
public class GetIntegrationUploadActionsQuery : IRequest<ActionInfo[]>
{
    /// <summary>
    /// Gets the specified Integration's id.
    /// </summary>
    /// <value>
    /// The unique identifier.
    /// </value>
    public string IntegrationId { get; }

    /// <summary>
    /// The id is stored as given and passed straight to the integration service when the query is
    /// handled.
    /// </summary>
    public GetIntegrationUploadActionsQuery(string integrationId)
    {
        IntegrationId = integrationId;
    }
}
