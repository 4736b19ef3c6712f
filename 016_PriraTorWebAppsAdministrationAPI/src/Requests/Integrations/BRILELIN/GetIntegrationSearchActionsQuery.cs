using MediatR;

using PriraTor.IntegrationServices.Client;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.BRILELIN;

/// <summary>
/// Returns all seaerch actions for the installed integrations.
/// </summary>
public class GetIntegrationSearchActionsQuery : IRequest<ActionInfo[]>
{
    /// <summary>
    /// Gets the specified Integration's id.
    /// </summary>
    /// <value>
    /// The integration id.
    /// </value>
    public string IntegrationId { get; }

    /// <summary>
    /// The id is stored as given and passed straight to the integration service when the query is
    /// handled.
    /// </summary>
    public GetIntegrationSearchActionsQuery(string integrationId)
    {
        IntegrationId = integrationId;
    }
}
