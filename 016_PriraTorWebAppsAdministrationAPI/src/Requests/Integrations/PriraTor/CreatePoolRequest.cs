/*
 * MediatR request carrying the payload for a new pool, answered with the resulting Pool model.
 */
using PriraTor.WebApps.Administration.API.Models.Integrations.PriraTor;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.PriraTor;

public class CreatePoolRequest : IRequest<Pool>
{
    public CreatePoolRequest(UpdatePoolPayload payload)
    {
        Payload = payload;
    }

    public UpdatePoolPayload Payload { get; }
}
