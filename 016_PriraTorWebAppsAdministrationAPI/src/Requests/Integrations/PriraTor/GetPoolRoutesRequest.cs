/*
 * MediatR query for a pool's routes. Universal and Cached are settable flags: Universal defaults
 * to false and Cached to true.
 */
using System;
using PriraTor.WebApps.Administration.API.Models.Integrations.PriraTor;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.PriraTor;

public class GetPoolRoutesRequest : IRequest<GetPoolRoutesResponse>
{
    public GetPoolRoutesRequest(Guid poolId)
    {
        PoolId = poolId;
    }

    public Guid PoolId { get; }
    public bool Universal { get; set; }
    public bool Cached { get; set; } = true;
}
