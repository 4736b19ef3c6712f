/*
 * MediatR request carrying the payload for a new instance. Its handler returns the created
 * Instance as read back from the service.
 */
using PriraTor.WebApps.Administration.API.Models.Integrations.PriraTor;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.PriraTor;

public class CreateInstanceRequest : IRequest<Instance>
{
    public CreateInstanceRequest(UpdateInstancePayload instance)
    {
        Instance = instance;
    }

    public UpdateInstancePayload Instance { get; }
}
