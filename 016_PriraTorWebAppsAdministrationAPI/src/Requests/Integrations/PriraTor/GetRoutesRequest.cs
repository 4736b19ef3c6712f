/*
 * MediatR query for the routes of the instance with the given Guid, answered with a Route array.
 */
using System;
using PriraTor.WebApps.Administration.API.Models.Integrations.PriraTor;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.PriraTor;

public class GetRoutesRequest : IRequest<Route[]>
{
    public GetRoutesRequest(Guid instanceId)
    {
        InstanceId = instanceId;
    }

    public Guid InstanceId { get; }
}
