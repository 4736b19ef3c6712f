/*
 * MediatR request to update an existing instance. Id names the target and the payload carries the
 * new values.
 */
using System;
using PriraTor.WebApps.Administration.API.Models.Integrations.PriraTor;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.PriraTor;

public class UpdateInstanceRequest : IRequest<Instance>
{
    public UpdateInstanceRequest(Guid id, UpdateInstancePayload instance)
    {
        Id = id;
        Instance = instance;
    }

    public Guid Id { get; }
    public UpdateInstancePayload Instance { get; }
}
