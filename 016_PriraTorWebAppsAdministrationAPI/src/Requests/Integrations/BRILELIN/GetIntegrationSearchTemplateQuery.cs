using System;
using MediatR;

using PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.BRILELIN;

/// <summary>
/// Returns the search template for the specified Integration/Action.
/// </summary>
public class GetIntegrationSearchTemplateQuery : IRequest<IntegrationSearchTemplate>
{
    /// <summary>
    /// Gets the specified Integration's id.
    /// </summary>
    /// <value>
    /// The integration id.
    /// </value>
    public string IntegrationId { get; }

    /// <summary>
    /// Gets the Action's id that you wish to get the template for 
    /// </summary>
    /// <value>
    /// The action unique identifier.
    /// </value>
    public string ActionId { get; }

    /// <summary>
    /// Both ids are stored unchecked and sent together, so an action id only has meaning alongside
    /// the integration it belongs to.
    /// </summary>
    public GetIntegrationSearchTemplateQuery(string integrationId, string actionId)
    {
        IntegrationId = integrationId;
        ActionId = actionId;
    }
}
