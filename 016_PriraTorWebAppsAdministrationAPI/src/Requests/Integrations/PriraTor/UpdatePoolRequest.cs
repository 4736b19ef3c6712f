/*
 * MediatR request to update the pool named by Id with the payload's values, answered with the
 * Pool.
 */
using System;
using PriraTor.WebApps.Administration.API.Models.Integrations.PriraTor;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.PriraTor;

public class UpdatePoolRequest : IRequest<Pool>
{
    public UpdatePoolRequest(Guid id, UpdatePoolPayload payload)
    {
        Id = id;
        Payload = payload;
    }

    public Guid Id { get; }
    public UpdatePoolPayload Payload { get; }
}
